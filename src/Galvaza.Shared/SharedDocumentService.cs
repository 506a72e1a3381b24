/*
 * Opens shared document forms as MDI children of a workspace form. OpenFile, OpenFileBrowser and
 * OpenImageSource each find the MDI owner, return an already open child that matches, or otherwise
 * build a new form through the resolver. A new form is tagged with its lookup key and parented to
 * the owner before its layout is restored and it is shown. The file browser sends the files it
 * opens back through OpenFile, so those files are de-duplicated the same way.
 */
using System.Windows.Forms;
using Desktop.WinForms;
using Serilog;

namespace Galvaza.Shared;

/// <summary>
/// Opens shared document forms into MDI owners while preserving callback reporting and file de-duplication.
/// </summary>
public sealed class SharedDocumentService : ISharedDocumentService
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Builds the forms; the service only decides whether to reuse an open form and how to parent
    /// and track a new one.
    /// </summary>
    private readonly ISharedDocumentResolver _resolver;

    public SharedDocumentService(IServiceProvider serviceProvider, ISharedDocumentResolver resolver)
    {
        _serviceProvider = serviceProvider;
        _resolver = resolver;
    }

    public Form OpenFile(
        Form owner,
        string path,
        WindowLayoutService layout,
        Action<Exception, string>? exceptionReporter = null)
    {
        ArgumentNullException.ThrowIfNull(owner);
        ArgumentException.ThrowIfNullOrWhiteSpace(path);
        ArgumentNullException.ThrowIfNull(layout);

        // The absolute path serves as both the de-duplication tag and the layout key, so "a.txt"
        // and ".\a.txt" resolve to the same document.
        string fullPath = Path.GetFullPath(path);
        if (!File.Exists(fullPath))
        {
            // Thrown before any form is created, so a missing file leaves no empty window.
            throw new FileNotFoundException("The selected file was not found.", fullPath);
        }

        Form mdiOwner = GetMdiOwner(owner);
        // Only SharedFileDocumentForm children are checked, and paths compare case-insensitively,
        // so "C:\A.TXT" reuses the form for "c:\a.txt".
        SharedFileDocumentForm? existing = mdiOwner.MdiChildren
            .OfType<SharedFileDocumentForm>()
            .FirstOrDefault(form => form.Tag is string tag && string.Equals(tag, fullPath, StringComparison.OrdinalIgnoreCase));
        if (existing is not null)
        {
            existing.Activate();
            return existing;
        }

        string extension = Path.GetExtension(fullPath);
        Form document = _resolver.CreateFileDocument(
            _serviceProvider,
            fullPath,
            extension,
            layout,
            exceptionReporter ?? ReportException);
        // The layout key joins the concrete type name and the path, for example
        // "MarkdownDocumentForm:C:\docs\a.md", which gives each file its own saved window state.
        string layoutType = document.GetType().Name;
        // AVI documents share the Video document's layout slot so the same persisted window state is restored.
        string trackedLayoutType = document is AviVideoDocumentForm ? nameof(VideoDocumentForm) : layoutType;

        // The tag is set before the form is shown so that a later OpenFile call for the same path
        // can find this form.
        document.Tag = fullPath;
        // Setting MdiParent before Show makes the form open inside the workspace, not as a
        // top-level window.
        document.MdiParent = mdiOwner;
        layout.RestoreAndTrack(document, layoutType + ":" + fullPath, trackedLayoutType: trackedLayoutType);
        document.Show();
        document.Activate();
        Log.Information("Action {Action}: opened {DocumentType} for {FileName}", "Open file", layoutType, Path.GetFileName(fullPath));
        return document;
    }

    public Form OpenFileBrowser(
        Form owner,
        string applicationDataFolder,
        WindowLayoutService layout,
        Action<Exception, string>? exceptionReporter = null)
    {
        ArgumentNullException.ThrowIfNull(owner);
        ArgumentException.ThrowIfNullOrWhiteSpace(applicationDataFolder);
        ArgumentNullException.ThrowIfNull(layout);

        Form mdiOwner = GetMdiOwner(owner);
        // At most one browser is kept per workspace; if one is open, it is activated and the given
        // folder is ignored.
        FileBrowserDocumentForm? existing = mdiOwner.MdiChildren.OfType<FileBrowserDocumentForm>().FirstOrDefault();
        if (existing is not null)
        {
            existing.Activate();
            return existing;
        }

        // The same reporter handles errors from both the browser and the files it opens.
        Action<Exception, string> report = exceptionReporter ?? ReportException;
        FileBrowserDocumentForm browser = _resolver.CreateFileBrowser(
            _serviceProvider,
            applicationDataFolder,
            path => OpenFile(mdiOwner, path, layout, report),
            layout,
            report);

        browser.MdiParent = mdiOwner;
        // A single fixed key means every browser reuses the same saved window state.
        layout.RestoreAndTrack(browser, nameof(FileBrowserDocumentForm), trackedLayoutType: nameof(FileBrowserDocumentForm));
        browser.Show();
        browser.Activate();
        return browser;
    }

    public Form OpenImageSource(
        Form owner,
        string sourceKey,
        string displayName,
        string imageExtension,
        Func<CancellationToken, Task<byte[]>> loadImageBytes,
        WindowLayoutService layout,
        Action<Exception, string>? exceptionReporter = null)
    {
        ArgumentNullException.ThrowIfNull(owner);
        ArgumentException.ThrowIfNullOrWhiteSpace(sourceKey);
        ArgumentException.ThrowIfNullOrWhiteSpace(displayName);
        ArgumentNullException.ThrowIfNull(loadImageBytes);
        ArgumentNullException.ThrowIfNull(layout);

        Form mdiOwner = GetMdiOwner(owner);
        // The key has a prefix so it cannot clash with file-path tags; unlike file paths, it is
        // compared case-sensitively.
        string documentKey = "ImageSource:" + sourceKey;
        ImageDocumentForm? existing = mdiOwner.MdiChildren
            .OfType<ImageDocumentForm>()
            .FirstOrDefault(form => string.Equals(form.Tag as string, documentKey, StringComparison.Ordinal));

        if (existing is not null)
        {
            existing.Activate();
            return existing;
        }

        ImageDocumentForm document = _resolver.CreateImageSource(
            _serviceProvider,
            displayName,
            imageExtension,
            loadImageBytes,
            exceptionReporter ?? ReportException);

        document.Tag = documentKey;
        document.MdiParent = mdiOwner;
        // Each image source gets its own restored/tracked layout slot while sharing one document type.
        layout.RestoreAndTrack(document, nameof(ImageDocumentForm) + ":" + documentKey, trackedLayoutType: nameof(ImageDocumentForm));
        document.Show();
        document.Activate();
        Log.Information("Action {Action}: opened shared image document for {ImageName}", "Open image", displayName);
        return document;
    }

    /// <summary>
    /// Accepts the workspace itself or one of its children, so a command run from inside a child
    /// document still opens into the shared workspace; any other form throws.
    /// </summary>
    private static Form GetMdiOwner(Form owner)
    {
        return owner.IsMdiContainer
            ? owner
            : owner.MdiParent ?? throw new InvalidOperationException("Shared documents must be opened from an MDI workspace.");
    }

    /// <summary>
    /// Logs first so the error is recorded even if no form is available to show it.
    /// </summary>
    private static void ReportException(Exception exception, string action)
    {
        Log.Error(exception, "Action {Action} failed", action);
        // Shows the error on the active form, or else on the last open MDI container; if there is
        // neither, it throws, and the error has already been logged.
        SharedExceptionDocuments.Show(Form.ActiveForm ?? Application.OpenForms.Cast<Form>().LastOrDefault(form => form.IsMdiContainer) ?? throw new InvalidOperationException("No active window is available to report the file error."), action, exception);
    }
}
