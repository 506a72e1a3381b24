/*
 * Stores window bounds in a text file of "key<tab>X,Y,Width,Height,state" lines, read once at
 * construction and rewritten whole on every close. A form gets the layout saved under its own key,
 * or else the one saved for its tracked type, and on closing stores its layout under both keys.
 */
namespace Desktop.WinForms;

public sealed class WindowLayoutService(string settingsPath)
{
    private readonly Dictionary<string, string> _layouts = File.Exists(settingsPath)
        ? File.ReadAllLines(settingsPath).Select(line => line.Split('\t')).ToDictionary(entry => entry[0], entry => entry[1])
        : new();

    public void RestoreAndTrack(Form form, string layoutKey, string? trackedLayoutType = null)
    {
        // With no tracked type, the lookup by type is skipped, yet closing still writes under the
        // bare "Type:" key.
        string typeKey = "Type:" + trackedLayoutType;
        if (_layouts.TryGetValue(layoutKey, out string? saved) || (trackedLayoutType is not null && _layouts.TryGetValue(typeKey, out saved)))
        {
            int[] values = saved.Split(',').Select(int.Parse).ToArray();
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(values[0], values[1], values[2], values[3]);
            form.WindowState = (FormWindowState)values[4];
        }

        form.FormClosing += (_, _) =>
        {
            // A maximized or minimized form saves its normal bounds plus its state; a normal form
            // at 5,6 sized 300 by 200 saves "5,6,300,200,0".
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            _layouts[layoutKey] = _layouts[typeKey] = $"{bounds.X},{bounds.Y},{bounds.Width},{bounds.Height},{(int)form.WindowState}";
            File.WriteAllLines(settingsPath, _layouts.Select(entry => entry.Key + "\t" + entry.Value));
        };
    }
}
