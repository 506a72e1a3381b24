/*
 * Loads the file as RTF into a read-only RichTextBox; LoadFile without a stream type throws on
 * content that is not RTF.
 */
namespace Desktop.WinForms;

public sealed class RichTextDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        var view = new RichTextBox { ReadOnly = true };
        view.LoadFile(path);
        return view;
    }
}
