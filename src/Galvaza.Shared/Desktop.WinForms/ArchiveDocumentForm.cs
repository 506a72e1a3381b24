/*
 * Lists a zip file's entries one per line: full name, a tab, then the length with digit grouping,
 * such as "inner.txt\t0 bytes".
 */
using System.IO.Compression;

namespace Desktop.WinForms;

public sealed class ArchiveDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        using var archive = new ZipArchive(File.OpenRead(path));
        return CreateTextView(string.Join(Environment.NewLine, archive.Entries.Select(entry => $"{entry.FullName}\t{entry.Length:N0} bytes")));
    }
}
