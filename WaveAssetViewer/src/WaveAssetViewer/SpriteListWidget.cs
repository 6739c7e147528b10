using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WaveEngine.Framework.Models.Assets;

namespace WaveAssetViewer
{
    /// <summary>
    /// Lists a sprite sheet's sprites: a thumbnail, the file name and the size in pixels.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class SpriteListWidget : Gtk.Bin
    {
        /// <summary>
        /// Largest side of a thumbnail in pixels.
        /// </summary>
        private const int ThumbnailSize = 32;

        private Gtk.ScrolledWindow scrolledWindow;
        private Gtk.TreeView treeView;
        private Gtk.ListStore store;

        public SpriteListWidget()
        {
            this.Build();
        }

        /// <summary>
        /// True lists the sprites by file name from A to Z, false from Z to A.
        /// </summary>
        public bool Ascending { get; set; }

        /// <summary>
        /// True keeps the list as it is when the sheet is refreshed.
        /// </summary>
        public bool Static { get; set; }

        protected virtual void Build()
        {
            Stetic.BinContainer.Attach(this);
            this.Name = "WaveAssetViewer.SpriteListWidget";

            this.store = new Gtk.ListStore(typeof(Gdk.Pixbuf), typeof(string), typeof(string));
            this.treeView = new Gtk.TreeView(this.store);
            this.treeView.Name = "treeView";
            this.treeView.AppendColumn(string.Empty, new Gtk.CellRendererPixbuf(), "pixbuf", 0);
            this.treeView.AppendColumn("Sprite", new Gtk.CellRendererText(), "text", 1);
            this.treeView.AppendColumn("Size", new Gtk.CellRendererText(), "text", 2);

            this.scrolledWindow = new Gtk.ScrolledWindow();
            this.scrolledWindow.Name = "scrolledWindow";
            this.scrolledWindow.ShadowType = Gtk.ShadowType.In;
            this.scrolledWindow.Add(this.treeView);
            this.Add(this.scrolledWindow);
            if (this.Child != null)
            {
                this.Child.ShowAll();
            }
        }

        /// <summary>
        /// The sheet's Resources are image files relative to the .winfo's folder. They are read
        /// off the GTK thread; the list is filled on it, and the task ends once it is.
        /// </summary>
        public async Task RefreshAsync(SpriteSheetModel spriteSheet, string assetPath)
        {
            if (this.Static)
            {
                return;
            }

            string directory = System.IO.Path.GetDirectoryName(assetPath);
            IEnumerable<string> resources = spriteSheet.Resources ?? new List<string>();
            resources = this.Ascending ? resources.OrderBy(System.IO.Path.GetFileName) : resources.OrderByDescending(System.IO.Path.GetFileName);
            List<object[]> rows = await Task.Run(() => resources.Select(resource => LoadSprite(System.IO.Path.Combine(directory, resource))).ToList());

            var filled = new TaskCompletionSource<bool>();
            Gtk.Application.Invoke((sender, e) =>
            {
                this.store.Clear();
                foreach (object[] row in rows)
                {
                    this.store.AppendValues(row);
                }

                filled.SetResult(true);
            });
            await filled.Task;
        }

        /// <summary>
        /// A sprite whose file is missing is listed by name alone.
        /// </summary>
        private static object[] LoadSprite(string path)
        {
            if (!File.Exists(path))
            {
                return new object[] { null, System.IO.Path.GetFileName(path), string.Empty };
            }

            using (var image = new Gdk.Pixbuf(path))
            {
                double scale = (double)ThumbnailSize / System.Math.Max(image.Width, image.Height);
                Gdk.Pixbuf thumbnail = image.ScaleSimple(System.Math.Max(1, (int)(image.Width * scale)), System.Math.Max(1, (int)(image.Height * scale)), Gdk.InterpType.Bilinear);
                return new object[] { thumbnail, System.IO.Path.GetFileName(path), string.Format("{0}x{1} px", image.Width, image.Height) };
            }
        }
    }
}
