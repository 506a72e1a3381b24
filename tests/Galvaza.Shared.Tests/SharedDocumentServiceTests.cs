/*
 * xUnit tests that drive the shared document service through a shown MDI workspace, each with a
 * fresh temporary folder and layout file. They check which form type each file opens in, titles
 * and shown content, and that reopening returns the existing window. They also check how failures
 * are reported and that layouts come back by key and by tracked type. Describe flattens a form's
 * controls into one string that the assertions search.
 */
using System.Data;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Reflection;
using Desktop.Documents.OpenGL;
using Desktop.WinForms;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.ImageSharp;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Galvaza.Shared.Tests;

public sealed class SharedDocumentServiceTests
{
    /// <summary>
    /// One service is shared by all tests; per-test state lives in the instance fields.
    /// </summary>
    private static readonly ISharedDocumentService Documents = new ServiceCollection().AddGalvazaSharedDocuments().BuildServiceProvider().GetRequiredService<ISharedDocumentService>();
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder.
    /// </summary>
    private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    private readonly Form _workspace = new() { IsMdiContainer = true };
    private readonly WindowLayoutService _layout;

    public SharedDocumentServiceTests()
    {
        _layout = new WindowLayoutService(Path.Combine(_folder, "layouts.txt"));
        _workspace.Show();
    }

    [Fact]
    public void OpenFile_ShowsEachFileInItsViewerAndReactivatesIt()
    {
        // Binary samples are created here; their rows below have empty content, so the loop uses
        // these files as they are.
        new Bitmap(4, 4).Save(Path.Combine(_folder, "picture.png"), ImageFormat.Png);
        SixLabors.ImageSharp.Image.Load(Path.Combine(_folder, "picture.png")).SaveAsWebp(Path.Combine(_folder, "picture.webp"));
        using (ZipArchive zip = ZipFile.Open(Path.Combine(_folder, "pack.zip"), ZipArchiveMode.Create))
        {
            zip.CreateEntry("inner.txt");
        }

        var pdf = new PdfDocumentBuilder();
        pdf.AddPage(200, 200).AddText("HelloPdf", 12, new UglyToad.PdfPig.Core.PdfPoint(20, 100), pdf.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica));
        File.WriteAllBytes(Path.Combine(_folder, "doc.pdf"), pdf.Build());
        using (var database = new SqliteConnection("Data Source=" + Path.Combine(_folder, "data.db")))
        {
            database.Open();
            new SqliteCommand("CREATE TABLE people (name TEXT); INSERT INTO people VALUES ('Ada')", database).ExecuteNonQuery();
        }

        // Each sample is "file name|content|expected form type|expected text"; content "-" writes
        // a one-character placeholder for the media player to open.
        foreach (string[] sample in new[]
        {
            "notes.txt|plain words|TextDocumentForm|plain words", "readme.md|**bold** text|MarkdownDocumentForm|bold text",
            "data.jsonc|{ // note\n\"a\": 1, }|JsonDocumentForm|{\n  \"a\": 1\n}", "data.xml|<a><b>c</b></a>|XmlDocumentForm|<a>\n  <b>c</b>",
            "table.csv|name,size\n\"a, b\",1|CsvDocumentForm|a, b 1", "table.tsv|name\tsize\nx y\t2|CsvDocumentForm|x y 2", "note.rtf|{\\rtf1 Rich words}|RichTextDocumentForm|Rich words",
            "blob.bin|A\0|BinaryDocumentForm|00000000  41 00", "model.obj|v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3|OpenGlModelDocumentForm|triangles 1",
            "picture.svg|<svg xmlns='http://www.w3.org/2000/svg' width='4' height='4'/>|ImageDocumentForm|image 4", "picture.png||ImageDocumentForm|image 4",
            "picture.webp||ImageDocumentForm|image 4", "doc.pdf||PdfDocumentForm|HelloPdf", "data.db||DatabaseDocumentForm|people Ada", "pack.zip||ArchiveDocumentForm|inner.txt\t0 bytes",
            "song.mp3|-|AudioDocumentForm|Play Stop Stopped", "clip.mp4|-|VideoDocumentForm|Stopped", "clip.avi|-|AviVideoDocumentForm|Stopped",
        }.Select(sample => sample.Split('|')))
        {
            string path = sample[1] == "" ? Path.Combine(_folder, sample[0]) : Write(sample[0], sample[1]);
            // The reporter rethrows rather than showing an error document.
            Form document = Documents.OpenFile(_workspace, path, _layout, (exception, _) => throw exception);
            Assert.Equal(sample[2], document.GetType().Name);
            Assert.Equal(sample[0], document.Text);
            // For example, "A\0" dumps as "00000000  41 00", the CSV row reads "a, b 1", and the
            // media view yields "Play Stop Stopped" from its buttons and label.
            Assert.Contains(sample[3], Describe(document));
        }

        // Opening notes.txt again, through a path with a "." segment and with the notes window
        // itself as owner, is expected to return the same window.
        Form notes = _workspace.MdiChildren.First();
        Assert.Same(notes, Documents.OpenFile(notes, Path.Combine(_folder, ".", "notes.txt"), _layout));
    }

    [Fact]
    public void OpenFile_RejectsMissingFilesAndNonMdiOwners()
    {
        Assert.Throws<FileNotFoundException>(() => Documents.OpenFile(_workspace, Path.Combine(_folder, "missing.txt"), _layout));
        // The file exists here, so only the owner, a plain form outside any MDI container, can
        // cause this exception.
        Assert.Throws<InvalidOperationException>(() => Documents.OpenFile(new Form(), Write("notes.txt", ""), _layout));
    }

    [Fact]
    public void OpenFileBrowser_OpensTheChosenFileReportsFailuresAndIsReactivated()
    {
        string path = Write("notes.txt", "words");
        string gone = Write("gone.txt", "words");
        var errors = new List<string>();
        Form browser = Documents.OpenFileBrowser(_workspace, _folder, _layout, (exception, action) => errors.Add(action + ": " + exception.GetType().Name));
        ListBox files = All(browser).OfType<ListBox>().Single();
        // Selects a file, then calls the protected OnKeyDown or OnDoubleClick by reflection, which
        // raises the event the browser listens to.
        void Choose(string file, string handler, EventArgs args)
        {
            files.SelectedItem = file;
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(files, new object[] { args });
        }

        Choose(path, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        // gone.txt was listed when the browser was built and is then deleted, so opening it throws
        // FileNotFoundException, which Open reports as "Open file".
        File.Delete(gone);
        Choose(gone, "OnDoubleClick", EventArgs.Empty);

        Assert.Contains(_workspace.MdiChildren, form => form is TextDocumentForm && form.Text == "notes.txt");
        Assert.Equal(new[] { "Open file: FileNotFoundException" }, errors);
        // Asking again for the same folder returns the existing browser.
        Assert.Same(browser, Documents.OpenFileBrowser(_workspace, _folder, _layout));
    }

    [Fact]
    public void OpenImageSource_ShowsTheLoadedImageAndReactivatesBySourceKey()
    {
        var png = new MemoryStream();
        new Bitmap(3, 2).Save(png, ImageFormat.Png);
        // The PNG is 3 by 2 pixels, so Describe reports "image 3", its width.
        Func<CancellationToken, Task<byte[]>> load = _ => Task.FromResult(png.ToArray());

        Form image = Documents.OpenImageSource(_workspace, "camera-1", "Camera", ".png", load, _layout);

        // The loader's task has already completed, so the await in ImageDocumentForm can continue
        // at once and set the image before this check.
        Assert.Contains("image 3", Describe(image));
        // The same source key returns the same window.
        Assert.Same(image, Documents.OpenImageSource(_workspace, "camera-1", "Camera", ".png", load, _layout));
    }

    [Fact]
    public void WindowLayout_IsRestoredByKeyAndByTrackedLayoutType()
    {
        Form text = Documents.OpenFile(_workspace, Write("notes.txt", "words"), _layout);
        text.SetBounds(5, 6, 300, 200);
        text.Close();
        Form video = Documents.OpenFile(_workspace, Write("clip.mp4", ""), _layout);
        video.SetBounds(7, 8, 250, 150);
        video.Close();

        // A new service rereads layouts.txt, so the restored layouts are checked from disk.
        var layout = new WindowLayoutService(Path.Combine(_folder, "layouts.txt"));
        Assert.Equal(text.Bounds, Documents.OpenFile(_workspace, Path.Combine(_folder, "notes.txt"), layout).Bounds);
        // other.log has no saved entry of its own, so it is expected to take the layout saved for
        // the text type; clip.avi likewise takes clip.mp4's.
        Assert.Equal(text.Bounds, Documents.OpenFile(_workspace, Write("other.log", ""), layout).Bounds);
        Assert.Equal(video.Bounds, Documents.OpenFile(_workspace, Write("clip.avi", ""), layout).Bounds);
    }

    [Fact]
    public void UnreadableFile_IsShownAsAnErrorDocumentByTheDefaultReporter()
    {
        // No reporter is passed here, so the default one is expected to show an error window
        // containing the JsonReaderException text.
        Documents.OpenFile(_workspace, Write("broken.json", "{"), _layout);
        Assert.Contains("JsonReaderException", Describe(_workspace.MdiChildren.Single(form => form.Visible && form.Text == "Open broken.json failed")));
        var camera = new TaskCompletionSource<byte[]>();
        Documents.OpenImageSource(_workspace, "camera-2", "Camera", ".png", _ => camera.Task, _layout);
        // The loader fails only after the workspace is hidden; DoEvents pumps messages so the
        // awaiting image load can run its failure report.
        _workspace.Hide();
        camera.SetException(new IOException());
        Application.DoEvents();
        Assert.Contains(_workspace.MdiChildren, form => form.Text == "Open Camera failed");
    }

    private string Write(string name, string text)
    {
        File.WriteAllText(Path.Combine(_folder, name), text);
        return Path.Combine(_folder, name);
    }

    /// <summary>
    /// Yields every descendant control depth first, each one before its own children.
    /// </summary>
    private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(child => All(child).Prepend(child));

    /// <summary>
    /// Grids give their cell values, pictures their width, viewports their triangle count and other
    /// controls their text with newlines turned into "\n", so expected text can use "\n" as in the
    /// JSON sample.
    /// </summary>
    private static string Describe(Control control) => string.Join(" ", All(control).Select(child => child switch
    {
        DataGridView { DataSource: DataTable table } => string.Join(" ", table.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray)),
        PictureBox { Image: { } image } => "image " + image.Width,
        OpenGlViewport viewport => "triangles " + viewport.Triangles.Count,
        _ => child.Text.Replace(Environment.NewLine, "\n")
    }));
}
