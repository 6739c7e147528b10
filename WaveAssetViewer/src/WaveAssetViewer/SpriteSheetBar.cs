using WaveAssetViewer.Viewport.Manager;
using WaveEngine.Framework.Models.Assets;

namespace WaveAssetViewer
{
    /// <summary>
    /// Plays the sprite sheet's frames: the preview export carries them as one animation named
    /// "Viewer".
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class SpriteSheetBar : PlayerBar
    {
        private IAssetViewport viewport;

        public SpriteSheetModel Asset;

        public SpriteSheetBar()
        {
            this.Build();
        }

        protected virtual void Build()
        {
            this.Name = "WaveAssetViewer.SpriteSheetBar";
            this.Build(null);
        }

        protected override string Animation
        {
            get { return "Viewer"; }
        }

        internal void Init(IAssetViewport assetViewport)
        {
            this.viewport = assetViewport;
        }
    }
}
