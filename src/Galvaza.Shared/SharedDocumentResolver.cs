/*
 * Maps a file extension to a shared document form and builds it with ActivatorUtilities, which
 * takes the given arguments and supplies any other constructor parameters from the service
 * provider. A switch checks specific literal extensions first, then the extension sets, then plain
 * text extensions, and falls back to the binary viewer. Because the arms are tried in order, an
 * extension in more than one group opens with whichever group comes first.
 */
using System.Windows.Forms;
using Desktop.Documents.OpenGL;
using Desktop.WinForms;
using Microsoft.Extensions.DependencyInjection;

namespace Galvaza.Shared;

/// <summary>
/// Chooses the concrete shared document form for an opened file and constructs it through DI.
/// </summary>
public sealed class SharedDocumentResolver : ISharedDocumentResolver
{
    /// <summary>
    /// All sets compare with OrdinalIgnoreCase, so looking up the raw extension gives the same
    /// answer as the lower-cased one used by the literal cases.
    /// </summary>
    private static readonly HashSet<string> ImageExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tif", ".tiff", ".webp", ".svg", ".ico"
    };

    /// <summary>
    /// ".cob" is also in CodeExtensions, but this set is tested earlier, so a .cob file opens in
    /// the model viewer.
    /// </summary>
    private static readonly HashSet<string> ModelExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".glb", ".gltf", ".obj", ".stl", ".ply", ".off", ".x", ".x3d", ".wrl", ".fbx",
        ".3ds", ".dae", ".blend", ".b3d", ".ac", ".ase", ".cob", ".dxf", ".irrmesh",
        ".lwo", ".lws", ".md2", ".md3", ".md5mesh", ".ms3d", ".3mf", ".ifc"
    };

    private static readonly HashSet<string> AudioExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".mp3", ".wav", ".ogg", ".m4a", ".aac", ".flac"
    };

    /// <summary>
    /// ".avi" is matched earlier by its own literal case, so it reaches AviVideoDocumentForm, not
    /// VideoDocumentForm.
    /// </summary>
    private static readonly HashSet<string> VideoExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".mp4", ".avi", ".mkv", ".mov", ".wmv", ".webm", ".m4v"
    };

    /// <summary>
    /// Extensions here build TextDocumentForm with a trailing true argument, while the plain text
    /// literals further down pass false.
    /// </summary>
    private static readonly HashSet<string> CodeExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".cs", ".js", ".mjs", ".ts", ".jsx", ".tsx", ".py", ".java", ".go", ".rs", ".cpp",
        ".h", ".ps1", ".sh", ".css", ".bas", ".c", ".pas", ".f77", ".f", ".alg", ".4th",
        ".forth", ".b", ".bcpl", ".awk", ".lisp", ".lsp", ".cob", ".cbl", ".plm", ".mod",
        ".sql", ".rat", ".r", ".tcl", ".s", ".asm", ".ll", ".inc", ".def", ".map", ".lst", ".sym"
    };

    /// <summary>
    /// The extension is expected to include its leading dot, as Path.GetExtension returns it; for
    /// example, "Notes.MD" becomes ".md" and opens as Markdown, and an empty extension matches
    /// nothing and falls through to BinaryDocumentForm. Only the JSON form is also given the layout
    /// service.
    /// </summary>
    public Form CreateFileDocument(
        IServiceProvider services,
        string path,
        string extension,
        WindowLayoutService layout,
        Action<Exception, string> exceptionReporter)
    {
        // Known multimedia/model formats own richer viewers; known text files open as text,
        // and anything else falls back to the binary viewer.
        string normalized = extension.ToLowerInvariant();
        // Literal arms are tested before the set arms, so ".docx" or ".zip" opens as an archive
        // even though neither is in any set.
        return normalized switch
        {
            ".md" or ".markdown" => ActivatorUtilities.CreateInstance<MarkdownDocumentForm>(services, path, exceptionReporter),
            ".json" or ".jsonc" => ActivatorUtilities.CreateInstance<JsonDocumentForm>(services, path, exceptionReporter, layout),
            ".xml" or ".xsd" or ".xsl" => ActivatorUtilities.CreateInstance<XmlDocumentForm>(services, path, exceptionReporter),
            ".csv" or ".tsv" => ActivatorUtilities.CreateInstance<CsvDocumentForm>(services, path, exceptionReporter),
            ".pdf" => ActivatorUtilities.CreateInstance<PdfDocumentForm>(services, path, exceptionReporter),
            ".db" or ".sqlite" or ".sqlite3" => ActivatorUtilities.CreateInstance<DatabaseDocumentForm>(services, path, exceptionReporter),
            ".avi" => ActivatorUtilities.CreateInstance<AviVideoDocumentForm>(services, path, exceptionReporter),
            ".docx" or ".xlsx" or ".pptx" or ".epub" or ".zip" or ".jar" => ActivatorUtilities.CreateInstance<ArchiveDocumentForm>(services, path, exceptionReporter),
            ".rtf" => ActivatorUtilities.CreateInstance<RichTextDocumentForm>(services, path, exceptionReporter),
            _ when ModelExtensions.Contains(extension) => ActivatorUtilities.CreateInstance<OpenGlModelDocumentForm>(services, path, exceptionReporter),
            _ when ImageExtensions.Contains(extension) => ActivatorUtilities.CreateInstance<ImageDocumentForm>(services, path, exceptionReporter),
            _ when AudioExtensions.Contains(extension) => ActivatorUtilities.CreateInstance<AudioDocumentForm>(services, path, exceptionReporter),
            _ when VideoExtensions.Contains(extension) => ActivatorUtilities.CreateInstance<VideoDocumentForm>(services, path, exceptionReporter),
            _ when CodeExtensions.Contains(extension) => ActivatorUtilities.CreateInstance<TextDocumentForm>(services, path, exceptionReporter, true),
            ".txt" or ".log" or ".ini" or ".yml" or ".htm" or ".yaml" or ".toml" or ".html"
                => ActivatorUtilities.CreateInstance<TextDocumentForm>(services, path, exceptionReporter, false),
            _ => ActivatorUtilities.CreateInstance<BinaryDocumentForm>(services, path, exceptionReporter)
        };
    }

    public FileBrowserDocumentForm CreateFileBrowser(
        IServiceProvider services,
        string rootFolder,
        Action<string> openFile,
        WindowLayoutService layout,
        Action<Exception, string> exceptionReporter)
    {
        return ActivatorUtilities.CreateInstance<FileBrowserDocumentForm>(services, rootFolder, openFile, layout, exceptionReporter);
    }

    public ImageDocumentForm CreateImageSource(
        IServiceProvider services,
        string displayName,
        string extension,
        Func<CancellationToken, Task<byte[]>> loadImageBytes,
        Action<Exception, string> exceptionReporter)
    {
        // The form gets a display name and a byte loader instead of a path, so the image can come
        // from somewhere other than a file on disk.
        return ActivatorUtilities.CreateInstance<ImageDocumentForm>(services, displayName, extension, loadImageBytes, exceptionReporter);
    }
}
