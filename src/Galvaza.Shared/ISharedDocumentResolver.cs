/*
 * Creates the concrete shared document forms. Each method takes the service provider to build with
 * and the exception reporter the form will use.
 */
using System.Windows.Forms;
using Desktop.WinForms;

namespace Galvaza.Shared;

/// <summary>
/// Builds concrete shared document forms.
/// </summary>
public interface ISharedDocumentResolver
{
    Form CreateFileDocument(IServiceProvider services, string path, string extension, WindowLayoutService layout, Action<Exception, string> exceptionReporter);
    FileBrowserDocumentForm CreateFileBrowser(IServiceProvider services, string rootFolder, Action<string> openFile, WindowLayoutService layout, Action<Exception, string> exceptionReporter);
    ImageDocumentForm CreateImageSource(IServiceProvider services, string displayName, string extension, Func<CancellationToken, Task<byte[]>> loadImageBytes, Action<Exception, string> exceptionReporter);
}
