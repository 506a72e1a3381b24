// Stand-in for the media player: it opens the file and keeps the play/stop state; it plays nothing.
namespace Desktop.Media;

public sealed class MediaPlayer
{
    public MediaPlayer(string path)
    {
        File.OpenRead(path).Dispose();
    }

    public string State { get; private set; } = "Stopped";

    public string Play() => State = "Playing";

    public string Stop() => State = "Stopped";
}
