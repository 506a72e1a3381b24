// Stand-in for the OpenGL viewport: it draws the triangles' edges with GDI+.
namespace Desktop.Documents.OpenGL;

public sealed class OpenGlViewport(List<float[]> triangles) : Control
{
    public List<float[]> Triangles { get; } = triangles;

    protected override void OnPaint(PaintEventArgs e)
    {
        float[] x = Triangles.SelectMany(t => new[] { t[0], t[3], t[6] }).DefaultIfEmpty().ToArray(), y = Triangles.SelectMany(t => new[] { t[1], t[4], t[7] }).DefaultIfEmpty().ToArray();
        float left = x.Min(), bottom = y.Min(), scale = Math.Min((Width - 20) / Math.Max(x.Max() - left, 1e-6f), (Height - 20) / Math.Max(y.Max() - bottom, 1e-6f));
        foreach (float[] t in Triangles)
        {
            e.Graphics.DrawPolygon(Pens.Black, new[] { 0, 3, 6 }.Select(i => new PointF(10 + (t[i] - left) * scale, Height - 10 - (t[i + 1] - bottom) * scale)).ToArray());
        }
    }
}
