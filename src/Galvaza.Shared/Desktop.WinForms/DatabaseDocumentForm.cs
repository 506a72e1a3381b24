/*
 * Opens a SQLite file read-only and shows one tab per table listed in sqlite_master, each holding
 * a grid of all its rows.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace Desktop.WinForms;

public sealed class DatabaseDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly }.ToString());
        connection.Open();
        // DataTable.Load reads every row, so the grids keep their data after the connection is
        // disposed when this method returns.
        DataTable Query(string sql)
        {
            var table = new DataTable();
            table.Load(new SqliteCommand(sql, connection).ExecuteReader());
            return table;
        }

        var tables = new TabControl();
        foreach (DataRow table in Query("SELECT name FROM sqlite_master WHERE type = 'table'").Rows)
        {
            var page = new TabPage((string)table[0]);
            // Double quotes in a table name are doubled inside the quoted identifier, so my"t is
            // queried as "my""t".
            page.Controls.Add(CreateGrid(Query("SELECT * FROM \"" + page.Text.Replace("\"", "\"\"") + "\"")));
            tables.TabPages.Add(page);
        }

        return tables;
    }
}
