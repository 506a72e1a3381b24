/*
 * Lists every file under the root folder and its subfolders, sorted by full path. A double-click
 * or Enter hands the selected path to the openFile callback. Any exception the callback throws is
 * reported as "Open file" instead of leaving the event handler, and with no selection nothing
 * happens.
 */
namespace Desktop.WinForms;

public sealed class FileBrowserDocumentForm(string rootFolder, Action<string> openFile, WindowLayoutService layout, Action<Exception, string> exceptionReporter)
    : SharedFileDocumentForm(rootFolder, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        var files = new ListBox();
        files.Items.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(file => file).ToArray<object>());
        files.DoubleClick += (_, _) => Open(files.SelectedItem);
        files.KeyDown += (_, e) => { if (e.KeyCode == Keys.Enter) Open(files.SelectedItem); };
        return files;
    }

    private void Open(object? file)
    {
        try
        {
            if (file is string path)
            {
                openFile(path);
            }
        }
        catch (Exception exception)
        {
            ExceptionReporter(exception, "Open file");
        }
    }
}
