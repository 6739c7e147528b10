using System;
using WaveEditor.Core;
using WaveMaterialEditor.Viewport;
using WaveMaterialEditor.WaveIntegration;

namespace WaveAssetViewer.WaveIntegration
{
    /// <summary>
    /// The viewer's GL viewport: the OpenTK widget running the game that shows the asset.
    /// </summary>
    public class Viewport : OpenTKWidget
    {
        public Viewport()
        {
            // OpenTKWidget unsubscribes this handler when it shuts down.
            WaveEditorServices.ProjectService.OnProjectLoaded += this.OnProjectLoaded;
        }

        /// <summary>
        /// True once the GL context and the game exist.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.gameApp != null; }
        }

        public GameApp GameApp
        {
            get { return this.gameApp; }
        }

        protected override void OnProjectLoaded(object sender, EventArgs e)
        {
            // The shown export belongs to the previous project.
            if (this.gameApp != null)
            {
                this.gameApp.Game.Clear();
            }
        }

        protected override void OnUnrealized()
        {
            // GTK# does not dispose a widget that is destroyed, so the game and the GL context are
            // shut down here, while the widget's X window they draw to still exists.
            if (this.IsInitialized)
            {
                this.Dispose(true);
            }

            base.OnUnrealized();
        }
    }
}
