/*
 * AVI documents reuse VideoDocumentForm's media view and add no members.
 */
namespace Desktop.WinForms;

public sealed class AviVideoDocumentForm(string path, Action<Exception, string> exceptionReporter) : VideoDocumentForm(path, exceptionReporter);
