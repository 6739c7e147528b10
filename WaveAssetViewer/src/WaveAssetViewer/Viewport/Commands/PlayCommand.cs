using WaveEditor.Core.Services.Interfaces;

namespace WaveAssetViewer.Viewport.Commands
{
    /// <summary>
    /// Starts playback of the shown asset; Animation names the model's or sprite sheet's
    /// animation and is null for a sound.
    /// </summary>
    public class PlayCommand : IMessage
    {
        public bool Loop { get; set; }

        public string Animation { get; set; }
    }
}
