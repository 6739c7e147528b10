using WaveEditor.Core.Services.Interfaces;

namespace WaveAssetViewer.Viewport.Messages
{
    /// <summary>
    /// A new thumbnail of the shown asset, as PNG bytes.
    /// </summary>
    public class ThumbnailMessage : IMessage
    {
        public byte[] Data { get; set; }
    }
}
