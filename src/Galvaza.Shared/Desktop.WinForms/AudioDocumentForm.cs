/*
 * Audio documents use MediaDocumentForm's play and stop view unchanged.
 */
namespace Desktop.WinForms;

public sealed class AudioDocumentForm(string path, Action<Exception, string> exceptionReporter) : MediaDocumentForm(path, exceptionReporter);
