using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WaveAssetViewer.Viewport.Manager;
using WaveEditor.Core.ViewModels;
using WaveEngine.Framework.Models.Assets;

namespace WaveAssetViewer
{
    /// <summary>
    /// The cube map's six faces, each a button with its image; a click chooses another image for
    /// that face.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class CubeMapWidget : Gtk.Bin
    {
        /// <summary>
        /// The CubeMapModel property of each face, in the order the faces are laid out.
        /// </summary>
        private static readonly string[] Faces = { "PositiveX", "NegativeX", "PositiveY", "NegativeY", "PositiveZ", "NegativeZ" };

        private const int ImageSize = 96;

        private readonly Dictionary<string, Gtk.Image> images = new Dictionary<string, Gtk.Image>();

        /// <summary>
        /// The asset's face properties by face name, read once in Init.
        /// </summary>
        private Dictionary<string, PropertyVM> faceProperties;

        private Gtk.Table table;

        private IAssetViewport viewport;

        public CubeMapModel Asset;

        /// <summary>
        /// The asset's source path; the face files are relative to its folder.
        /// </summary>
        public string AssetPath;

        public CubeMapWidget()
        {
            this.Build();
        }

        /// <summary>
        /// Raised with the face's property once a new image is stored on the asset.
        /// </summary>
        public event EventHandler<PropertyVM> PropertyChanged;

        protected virtual void Build()
        {
            Stetic.BinContainer.Attach(this);
            this.Name = "WaveAssetViewer.CubeMapWidget";

            this.table = new Gtk.Table(2, 3, true);
            this.table.Name = "table";
            this.table.RowSpacing = 6;
            this.table.ColumnSpacing = 6;
            this.table.BorderWidth = 6;
            for (uint i = 0; i < Faces.Length; i++)
            {
                string face = Faces[i];
                var image = new Gtk.Image();
                var box = new Gtk.VBox(false, 2);
                box.PackStart(image, true, true, 0);
                box.PackStart(new Gtk.Label(face), false, false, 0);
                var button = new Gtk.Button(box);
                button.Name = face;
                button.Relief = Gtk.ReliefStyle.None;
                button.Clicked += (sender, e) => this.ChooseFace(face);
                this.table.Attach(button, i % 3, (i % 3) + 1, i / 3, (i / 3) + 1);
                this.images[face] = image;
            }

            this.Add(this.table);
            if (this.Child != null)
            {
                this.Child.ShowAll();
            }
        }

        /// <summary>
        /// Asset and AssetPath must be set before this call.
        /// </summary>
        internal void Init(IAssetViewport assetViewport)
        {
            this.viewport = assetViewport;
            this.faceProperties = new SimpleObjectVM(this.Asset, null).Properties.Where(p => Faces.Contains(p.Name)).ToDictionary(p => p.Name);
            foreach (string face in Faces)
            {
                this.LoadFace(face);
            }
        }

        private void LoadFace(string face)
        {
            var file = this.faceProperties[face].Value as string;
            string path = string.IsNullOrEmpty(file) ? null : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.AssetPath), file);
            this.images[face].Pixbuf = File.Exists(path) ? new Gdk.Pixbuf(path, ImageSize, ImageSize, true) : null;
        }

        private void ChooseFace(string face)
        {
            var dialog = new Gtk.FileChooserDialog(string.Format("Choose {0} Image", face), this.Toplevel as Gtk.Window, Gtk.FileChooserAction.Open);
            dialog.AddButton("Cancel", Gtk.ResponseType.Cancel);
            dialog.AddButton("Open", Gtk.ResponseType.Accept);
            var filter = new Gtk.FileFilter();
            filter.AddPixbufFormats();
            dialog.Filter = filter;

            // The chooser can answer Accept with no file chosen: that is no choice, as in SelectAsset.
            if (dialog.Run() == (int)Gtk.ResponseType.Accept && dialog.Filename != null)
            {
                // A file in the asset's folder or below is kept relative, as the faces are stored. The
                // chooser's name is full and AssetPath may be relative, so the folder is made full too.
                string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(this.AssetPath)) + System.IO.Path.DirectorySeparatorChar;
                string file = dialog.Filename;
                PropertyVM property = this.faceProperties[face];
                property.Value = file.StartsWith(folder, StringComparison.Ordinal) ? file.Substring(folder.Length) : file;
                this.LoadFace(face);
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, property);
                }
            }

            dialog.Destroy();
        }
    }
}
