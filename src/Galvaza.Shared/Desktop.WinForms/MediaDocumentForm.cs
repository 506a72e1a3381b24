/*
 * Base view for audio and video: a MediaPlayer opened on the path, plus Play and Stop buttons in a
 * flow panel. A label shows the state string that each button's call returns. Errors creating the
 * player go to the base reporter.
 */
using Desktop.Media;

namespace Desktop.WinForms;

public abstract class MediaDocumentForm(string path, Action<Exception, string> exceptionReporter) : SharedFileDocumentForm(path, exceptionReporter)
{
    protected override Control CreateView(string path)
    {
        var player = new MediaPlayer(path);
        var state = new Label { AutoSize = true, Text = player.State };
        var play = new Button { Text = "Play" };
        var stop = new Button { Text = "Stop" };
        play.Click += (_, _) => state.Text = player.Play();
        stop.Click += (_, _) => state.Text = player.Stop();
        var view = new FlowLayoutPanel();
        view.Controls.AddRange(new Control[] { play, stop, state });
        return view;
    }
}
