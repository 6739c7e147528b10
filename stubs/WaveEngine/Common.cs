// Stand-in for the engine's WaveEngine.Common and WaveEngine.Framework.Graphics types that the
// viewer names: only the platform list and the sprite sheet animation record.
namespace WaveEngine.Common
{
    /// <summary>
    /// The platforms a project profile can target; MainWindow has one icon for each.
    /// </summary>
    public enum PlatformType
    {
        Windows,
        Linux,
        MacOS,
        Android,
        iOS,
        UWP
    }
}

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A run of frames of a sprite sheet, played at a fixed rate.
    /// </summary>
    public class SpriteSheetAnimation
    {
        public int First { get; set; }

        public int Length { get; set; }

        public int FramesPerSecond { get; set; }
    }
}
