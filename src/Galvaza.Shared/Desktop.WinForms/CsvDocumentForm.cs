/*
 * Loads a comma-separated file, or a tab-separated one when the extension is .tsv in any case,
 * into a DataTable through CsvHelper with the invariant culture. The first row names the columns,
 * and a quoted field such as "a, b" stays one cell.
 */
using System.Data;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;

namespace Desktop.WinForms;

public sealed class CsvDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        string delimiter = Path.GetExtension(path).Equals(".tsv", StringComparison.OrdinalIgnoreCase) ? "\t" : ",";
        using var csv = new CsvReader(new StreamReader(path), new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = delimiter });
        var table = new DataTable();
        table.Load(new CsvDataReader(csv));
        return CreateGrid(table);
    }
}
