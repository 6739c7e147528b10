using System.Collections.Generic;
using System.Linq;
using WaveEditor.GTKUtils.Widgets;
using WaveEngine.Framework.Models.Assets;

namespace WaveAssetViewer
{
    /// <summary>
    /// Plays the preview's animations: the model's source tracks, which the preview export
    /// carries as one clip each.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class ModelBar : PlayerBar
    {
        private Gtk.ComboBox animationCombo;

        private PropertyPanel assetPanel;

        public ModelAssetModel Asset;

        public ModelBar()
        {
            this.Build();
        }

        protected virtual void Build()
        {
            this.Name = "WaveAssetViewer.ModelBar";
            this.animationCombo = Gtk.ComboBox.NewText();
            this.animationCombo.Name = "animationCombo";
            this.Build(this.animationCombo);
        }

        protected override string Animation
        {
            get { return this.animationCombo.ActiveText; }
        }

        /// <summary>
        /// Called after each preview export, possibly off the GTK thread: the combo is refilled on
        /// the main loop. An edit in the asset's panel stops playback, since the next export
        /// replaces what plays.
        /// </summary>
        internal void Init(PropertyPanel panel)
        {
            if (this.assetPanel != panel)
            {
                this.assetPanel = panel;
                panel.PropertyChanged += this.OnAssetEdited;
            }

            List<string> names = this.Asset.SourceAnimationTracks.Select(track => track.Name).ToList();
            Gtk.Application.Invoke((sender, e) =>
            {
                ((Gtk.ListStore)this.animationCombo.Model).Clear();
                foreach (string name in names)
                {
                    this.animationCombo.AppendText(name);
                }

                this.animationCombo.Active = names.Count > 0 ? 0 : -1;
            });
        }

        private void OnAssetEdited(object sender, PropertyChangedHandler e)
        {
            if (this.IsPlaying)
            {
                this.Stop();
            }
        }
    }
}
