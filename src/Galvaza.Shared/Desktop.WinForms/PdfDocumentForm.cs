/*
 * Extracts each page's text with PdfPig and separates pages with a blank line; the text is joined
 * before the document is disposed.
 */
using UglyToad.PdfPig;

namespace Desktop.WinForms;

public sealed class PdfDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        using PdfDocument document = PdfDocument.Open(path);
        return CreateTextView(string.Join(Environment.NewLine + Environment.NewLine, document.GetPages().Select(page => page.Text)));
    }
}
