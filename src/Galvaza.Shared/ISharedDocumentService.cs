using System.Windows.Forms;
using Desktop.WinForms;

namespace Galvaza.Shared;

/// <summary>
/// Host-facing entry point for opening shared documents in the correct MDI child slot.
/// </summary>
public interface ISharedDocumentService
{
    /// <summary>
    /// May return an already open form for the same file instead of a new one.
    /// </summary>
    Form OpenFile(Form owner, string path, WindowLayoutService layout, Action<Exception, string>? exceptionReporter = null);
    /// <summary>
    /// At most one browser per MDI workspace is returned.
    /// </summary>
    Form OpenFileBrowser(Form owner, string applicationDataFolder, WindowLayoutService layout, Action<Exception, string>? exceptionReporter = null);
    /// <summary>
    /// sourceKey identifies the image for reuse; displayName is only shown and logged.
    /// </summary>
    Form OpenImageSource(Form owner, string sourceKey, string displayName, string imageExtension, Func<CancellationToken, Task<byte[]>> loadImageBytes, WindowLayoutService layout, Action<Exception, string>? exceptionReporter = null);
}
