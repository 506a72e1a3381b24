/*
 * Shows an image whose bytes come from an asynchronous loader, either a file or another source.
 * The extension picks the decoder: WebP is re-encoded to BMP with ImageSharp, SVG is rendered by
 * the Svg library, and anything else goes to GDI+. Loading starts unawaited when the view is built
 * and is cancelled when the form closes.
 */
using Svg;

namespace Desktop.WinForms;

public sealed class ImageDocumentForm(string displayName, string extension, Func<CancellationToken, Task<byte[]>> loadImageBytes, Action<Exception, string> exceptionReporter)
    : SharedFileDocumentForm(displayName, exceptionReporter)
{
    private readonly CancellationTokenSource _cancellation = new();

    /// <summary>
    /// This file loader ignores its token and reads the whole file synchronously when called.
    /// </summary>
    public ImageDocumentForm(string path, Action<Exception, string> exceptionReporter)
        : this(Path.GetFileName(path), Path.GetExtension(path), _ => Task.FromResult(File.ReadAllBytes(path)), exceptionReporter)
    {
    }

    protected override Control CreateView(string path)
    {
        var view = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom };
        FormClosed += (_, _) => _cancellation.Cancel();
        _ = ShowImageAsync(view);
        return view;
    }

    private async Task ShowImageAsync(PictureBox view)
    {
        try
        {
            var bytes = new MemoryStream(await loadImageBytes(_cancellation.Token));
            if (extension.Equals(".webp", StringComparison.OrdinalIgnoreCase))
            {
                using var webp = SixLabors.ImageSharp.Image.Load(bytes);
                bytes = new MemoryStream();
                webp.Save(bytes, new SixLabors.ImageSharp.Formats.Bmp.BmpEncoder());
                bytes.Position = 0;
            }

            // The stream is left open because GDI+ needs the stream behind Image.FromStream for
            // the whole lifetime of the image.
            view.Image = extension.Equals(".svg", StringComparison.OrdinalIgnoreCase) ? SvgDocument.Open<SvgDocument>(bytes).Draw() : Image.FromStream(bytes);
        }
        catch (Exception exception) when (!_cancellation.IsCancellationRequested)
        {
            // Failures are reported only while no cancellation has been requested, so nothing is
            // reported after the form has closed.
            ExceptionReporter(exception, "Open " + Text);
        }
    }
}
