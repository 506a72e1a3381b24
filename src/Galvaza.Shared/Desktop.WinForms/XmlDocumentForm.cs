/*
 * Parses XML with LINQ to XML and shows it re-serialized with indentation in fixed-width text.
 */
using System.Xml.Linq;

namespace Desktop.WinForms;

public sealed class XmlDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path) => CreateTextView(XDocument.Load(path).ToString(), true);
}
