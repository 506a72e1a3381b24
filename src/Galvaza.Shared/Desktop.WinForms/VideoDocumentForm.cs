/*
 * This media view is left unsealed so that AviVideoDocumentForm can derive from it.
 */
namespace Desktop.WinForms;

public class VideoDocumentForm(string path, Action<Exception, string> exceptionReporter) : MediaDocumentForm(path, exceptionReporter);
