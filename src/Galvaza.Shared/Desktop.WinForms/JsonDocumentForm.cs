/*
 * Parses JSON with Newtonsoft and shows it re-indented in fixed-width text; parse errors go to the
 * base form's reporter.
 */
using Newtonsoft.Json.Linq;

namespace Desktop.WinForms;

public sealed class JsonDocumentForm(string path, Action<Exception, string> exceptionReporter, WindowLayoutService layout) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path) => CreateTextView(JToken.Parse(File.ReadAllText(path)).ToString(), true);
}
