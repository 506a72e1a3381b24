/*
 * Shows the file's text; isSourceCode selects the monospaced view without wrapping.
 */
namespace Desktop.WinForms;

public sealed class TextDocumentForm(string path, Action<Exception, string> exceptionReporter, bool isSourceCode) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path) => CreateTextView(File.ReadAllText(path), isSourceCode);
}
