// Stand-in for the editor's message types (WaveEditor.Core messages): plain records that the
// messenger stand-in hands from sender to recipients.
namespace WaveEditor.Core.Services.Interfaces
{
    /// <summary>
    /// Marks a type that can be sent through the messenger.
    /// </summary>
    public interface IMessage
    {
    }
}

namespace WaveEditor.Core.Messages
{
    using WaveEditor.Core.Services.Interfaces;

    /// <summary>
    /// A line of text about the shown asset, for the label under the viewport.
    /// </summary>
    public class TextMessage : IMessage
    {
        public string Text { get; set; }
    }
}

namespace WaveEditor.Core.Messages.AssetViewer
{
    using WaveEditor.Core.Services.Interfaces;

    /// <summary>
    /// Asks the viewer to export and show the asset again.
    /// </summary>
    public class RefreshAssetViewerMessage : IMessage
    {
    }

    /// <summary>
    /// Bit i set hides the i-th property of the default profile's panel.
    /// </summary>
    public class PropertyMaskMessage : IMessage
    {
        public int Mask { get; set; }
    }
}

namespace WaveEditor.Core.Shared.Messages.Global
{
    using WaveEditor.Core.Services.Interfaces;

    /// <summary>
    /// Asks the window to show a dialog to the user.
    /// </summary>
    public class UserPromptMessage : IMessage
    {
        /// <summary>
        /// Spelled as Gtk.MessageType's members, since MainWindow parses these names into it.
        /// </summary>
        public enum MessageType
        {
            Info,
            Warning,
            Question,
            Error,
            Other
        }

        public UserPromptMessage(string title, string message, MessageType type)
        {
            this.Title = title;
            this.Message = message;
            this.Type = type;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public MessageType Type { get; private set; }
    }
}
