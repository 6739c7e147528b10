using WaveEditor.Core.Services.Interfaces;

namespace WaveAssetViewer.Viewport.Commands
{
    /// <summary>
    /// Stops whatever the shown asset is playing.
    /// </summary>
    public class StopCommand : IMessage
    {
    }
}
