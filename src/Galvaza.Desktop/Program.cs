/*
 * Starts the desktop workspace with console logging, the shared document service from dependency
 * injection, and a Galvaza folder under application data that holds the window-layout file.
 * Arguments before "--image" give the file browser's root folder and then files to open. The
 * argument after "--image" opens as an image whose bytes are read on the thread pool.
 */
using Desktop.WinForms;
using Galvaza.Shared;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace Galvaza.Desktop;

public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        ISharedDocumentService documents = new ServiceCollection().AddGalvazaSharedDocuments().BuildServiceProvider().GetRequiredService<ISharedDocumentService>();
        string applicationDataFolder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galvaza")).FullName;
        var layout = new WindowLayoutService(Path.Combine(applicationDataFolder, "window-layouts.txt"));
        int imageIndex = Array.IndexOf(args, "--image");
        // For "C:\work a.txt --image b.png", imageIndex is 2, paths holds the first two arguments
        // and b.png becomes the image.
        string[] paths = imageIndex < 0 ? args : args.Take(imageIndex).ToArray();
        var workspace = new Form { Text = "Galvaza", IsMdiContainer = true };
        // Documents open only once the container has been shown; with no paths, the browser roots
        // at the application data folder.
        workspace.Shown += (_, _) =>
        {
            documents.OpenFileBrowser(workspace, paths.FirstOrDefault() ?? applicationDataFolder, layout);
            foreach (string path in paths.Skip(1))
            {
                documents.OpenFile(workspace, path, layout);
            }

            if (imageIndex >= 0)
            {
                string image = Path.GetFullPath(args[imageIndex + 1]);
                documents.OpenImageSource(workspace, image, Path.GetFileName(image), Path.GetExtension(image), _ => Task.Run(() => File.ReadAllBytes(image)), layout);
            }
        };
        Application.Run(workspace);
    }
}
