/*
 * Base for every document window. The title is the path's file name, and the subclass's view is
 * built on Load and docked to fill the form. Any exception from CreateView goes to the reporter as
 * "Open <title>", which leaves the window empty. The static helpers build the shared read-only
 * text box and grid.
 */
namespace Galvaza.Shared;

public abstract class SharedFileDocumentForm : Form
{
    protected readonly Action<Exception, string> ExceptionReporter;

    protected SharedFileDocumentForm(string path, Action<Exception, string> exceptionReporter)
    {
        ExceptionReporter = exceptionReporter;
        Text = Path.GetFileName(path);
        Load += (_, _) =>
        {
            try
            {
                Control view = CreateView(path);
                view.Dock = DockStyle.Fill;
                Controls.Add(view);
            }
            catch (Exception exception)
            {
                ExceptionReporter(exception, "Open " + Text);
            }
        };
    }

    protected abstract Control CreateView(string path);

    /// <summary>
    /// Both "\r\n" and a lone "\n" become Environment.NewLine, so "a\r\nb\nc" shows three lines;
    /// fixedWidth switches to a monospaced font without wrapping.
    /// </summary>
    internal static TextBox CreateTextView(string text, bool fixedWidth = false) => new()
    {
        Dock = DockStyle.Fill,
        Multiline = true,
        ReadOnly = true,
        ScrollBars = ScrollBars.Both,
        WordWrap = !fixedWidth,
        Font = fixedWidth ? new Font(FontFamily.GenericMonospace, 9) : DefaultFont,
        Text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine)
    };

    internal static DataGridView CreateGrid(System.Data.DataTable table) => new() { Dock = DockStyle.Fill, DataSource = table, ReadOnly = true, AllowUserToAddRows = false };
}
