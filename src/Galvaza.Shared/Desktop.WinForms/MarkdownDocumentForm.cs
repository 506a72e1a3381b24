/*
 * Renders Markdown to plain text with Markdig, so "**bold** text" shows as "bold text".
 */
using Markdig;

namespace Desktop.WinForms;

public sealed class MarkdownDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path) => CreateTextView(Markdown.ToPlainText(File.ReadAllText(path)));
}
