/*
 * Registers the shared document forms and the resolver and service that build and open them, so a
 * host can call AddGalvazaSharedDocuments once while composing its container. The forms are added
 * unconditionally as transient, while the two interfaces use TryAdd, so an implementation
 * registered earlier for either interface is kept.
 */
using Desktop.Documents.OpenGL;
using Desktop.WinForms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galvaza.Shared;

public static class SharedDocumentServiceCollectionExtensions
{
    public static IServiceCollection AddGalvazaSharedDocuments(this IServiceCollection services)
    {
        // Fails fast on a null collection, because every later call would otherwise dereference
        // it.
        ArgumentNullException.ThrowIfNull(services);

        services.AddTransient<ImageDocumentForm>();
        services.AddTransient<OpenGlModelDocumentForm>();
        services.AddTransient<MarkdownDocumentForm>();
        services.AddTransient<JsonDocumentForm>();
        services.AddTransient<XmlDocumentForm>();
        services.AddTransient<TextDocumentForm>();
        services.AddTransient<AudioDocumentForm>();
        services.AddTransient<AviVideoDocumentForm>();
        services.AddTransient<VideoDocumentForm>();
        services.AddTransient<DatabaseDocumentForm>();
        services.AddTransient<CsvDocumentForm>();
        services.AddTransient<PdfDocumentForm>();
        services.AddTransient<ArchiveDocumentForm>();
        services.AddTransient<RichTextDocumentForm>();
        services.AddTransient<BinaryDocumentForm>();
        services.AddTransient<FileBrowserDocumentForm>();
        // TryAddTransient leaves an existing ISharedDocumentResolver or ISharedDocumentService
        // registration in place instead of adding a second one.
        services.TryAddTransient<ISharedDocumentResolver, SharedDocumentResolver>();
        services.TryAddTransient<ISharedDocumentService, SharedDocumentService>();

        return services;
    }
}
