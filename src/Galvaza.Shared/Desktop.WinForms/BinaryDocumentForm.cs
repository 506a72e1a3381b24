/*
 * Shows any file as a fixed-width hex dump of 16 bytes per row: a hex offset, the hex bytes, then
 * printable ASCII with dots for other bytes.
 */
using System.Text;

namespace Desktop.WinForms;

public sealed class BinaryDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        byte[] bytes = File.ReadAllBytes(path);
        var dump = new StringBuilder();
        for (int offset = 0; offset < bytes.Length; offset += 16)
        {
            var row = new ArraySegment<byte>(bytes, offset, Math.Min(16, bytes.Length - offset));
            string characters = new(row.Select(value => value is >= 32 and < 127 ? (char)value : '.').ToArray());
            // Padding to 47 characters (16 pairs plus 15 spaces) keeps the character column
            // aligned on a short last row; bytes 41 00 give "00000000  41 00" and then "A.".
            dump.AppendLine($"{offset:X8}  {string.Join(" ", row.Select(value => value.ToString("X2"))),-47}  {characters}");
        }

        return CreateTextView(dump.ToString(), true);
    }
}
