/*
 * Tests for the asset viewer window run through the Ui helper. Each test builds a Ui from a
 * project and an asset info file, then checks the window title, the status text, named widgets
 * found with Find, and any dialogs. Dialog answers are set up with lambdas passed to Ui.Answer
 * before the action that raises the dialog. Ui.Pump is given the condition the test expects to
 * become true.
 */
using System.IO;
using System.Linq;
using WaveAssetViewer.Viewport.Messages;
using WaveEditor.Core;
using WaveEditor.Core.Messages;
using WaveEditor.Core.Messages.AssetViewer;
using WaveEditor.Core.Shared.Messages.Global;
using WaveEditor.GTKUtils.Widgets;
using Xunit;

namespace WaveAssetViewer.Tests
{
    public class WindowTests
    {
        [Fact]
        public void StartWithProjectShowsAssetTabsAndPreview()
        {
            using (var ui = new Ui("Game.weproj", "crate.png.winfo"))
            {
                Assert.Equal("crate.png - Asset Viewer", ui.Window.Title);
                Gtk.Notebook tabs = ui.Find<Gtk.Notebook>("profileTabPanel");
                // The first of the three profile tabs is checked by its label text, and the second
                // and third are checked by tooltip, in the order Windows then Android.
                Assert.Equal(3, tabs.NPages);
                Assert.Equal("Default", ((Gtk.Label)tabs.GetTabLabel(tabs.GetNthPage(0))).Text);
                Assert.Equal(new[] { "Windows", "Android" }, new[] { 1, 2 }.Select(i => tabs.GetTabLabel(tabs.GetNthPage(i)).TooltipText));
                // The loaded asset must also point to a file that exists on disk.
                Assert.True(File.Exists(ui.Game.Asset.AssetPath));
                Ui.Pump(() => ui.Status == string.Empty);
            }
        }

        [Fact]
        public void StartWithoutArgumentsAsksForTheAsset()
        {
            // This Ui is built with no project and with false, so the window is opened by calling
            // Open after the file chooser answer is set up.
            using (var ui = new Ui(null, "beep.wav.winfo", false))
            {
                // Respond is reached only if SetFilename returns true and the chooser then reports
                // the same path; on a mismatch this lambda returns false without answering.
                Ui.Answer<Gtk.FileChooserDialog>(d => d.SetFilename(ui.AssetPath) && d.Filename == ui.AssetPath && Respond(d, Gtk.ResponseType.Accept));
                ui.Open();
                Assert.Equal("beep.wav - Asset Viewer", ui.Window.Title);
            }

            // With neither a project nor an asset, cancelling the chooser should raise an error
            // dialog, whose title and text are captured, and then set the status text.
            using (var ui = new Ui(null, null, false))
            {
                string prompt = null;
                Ui.Answer<Gtk.FileChooserDialog>(d => Respond(d, Gtk.ResponseType.Cancel));
                // The assignment sits inside a != null test so it can join the && chain; a string
                // concatenation is never null, so Respond is always reached.
                Ui.Answer<Gtk.MessageDialog>(d => (prompt = d.Title + ": " + d.Text) != null && Respond(d, Gtk.ResponseType.Close));
                ui.Open();
                Ui.Pump(() => prompt != null);
                Assert.Equal("Asset: Asset not found", prompt);
                Ui.Pump(() => ui.Status == "Asset not found");
            }
        }

        [Theory]
        [InlineData("crate.png.winfo", "64x64 px", null)]
        [InlineData("robot.obj.winfo", "Meshes: 2, Vertices: 8-24, Faces: 12-12", "modelBar")]
        [InlineData("beep.wav.winfo", "16 bit, 22050 Hz, 1 Channel(s), 00:00:00.5000000", "soundBar2")]
        [InlineData("explosion.png.winfo", "96x32 px", "spritesheetbar")]
        [InlineData("sky.png.winfo", "", "cubemapwidget1")]
        [InlineData("NotoMono.ttf.winfo", "", null)]
        public void EachAssetTypeShowsItsLabelAndWidgets(string asset, string label, string widget)
        {
            using (var ui = new Ui(null, asset))
            {
                Assert.Equal(label, ui.Find<Gtk.Label>("sceneLabel").Text);
                // For a null widget the expected sequence is empty, so none of the four bars may
                // be visible. For robot.obj only modelBar may be visible, and both sides keep the
                // array order.
                string[] bars = { "modelBar", "soundBar2", "spritesheetbar", "cubemapwidget1" };
                Assert.Equal(bars.Where(b => b == widget), bars.Where(b => ui.Find<Gtk.Widget>(b).Visible));
                // The sprite list should be visible for the spritesheet asset only.
                Assert.Equal(asset == "explosion.png.winfo", ui.Find<Gtk.Widget>("spriteList").Visible);
                Assert.True(ui.Find<PropertyPanel>("profilePropertyPanel").Visible);
            }
        }

        [Fact]
        public void MissingSourceFileReportsTheExportError()
        {
            string prompt = null;
            Ui.Answer<Gtk.MessageDialog>(d => (prompt = d.Text) != null && Respond(d, Gtk.ResponseType.Close));
            using (var ui = new Ui(null, "crate.png.winfo", false))
            {
                // Deleting the source image before opening makes the export fail, which should
                // show up as the message text and an unsuccessful asset.
                File.Delete(Path.Combine(ui.Content, "crate.png"));
                ui.Open(null, "crate.png.winfo");
                Ui.Pump(() => prompt != null);
                Assert.Equal("Error while creating asset, please check the asset properties.", prompt);
                Assert.False(ui.Game.Asset.Success);
            }
        }

        [Fact]
        public void MessagesReachTheWindow()
        {
            using (var ui = new Ui(null, "crate.png.winfo"))
            {
                var messenger = WaveEditorServices.MessengerService;
                messenger.Send(new TextMessage { Text = "Hello" });
                Ui.Pump(() => ui.Find<Gtk.Label>("sceneLabel").Text == "Hello");

                // The game sends a thumbnail after the first frame of each newly shown export.
                byte[] thumbnail = null;
                // The handler keeps the thumbnail bytes so the condition below can tell when one
                // has arrived.
                messenger.Register<ThumbnailMessage>(this, m => thumbnail = m.Data, true);
                var shown = ui.Game.Asset;
                messenger.Send(new RefreshAssetViewerMessage());
                // Three things must hold together: the asset object differs from the one before
                // the refresh, the window is no longer busy, and a thumbnail has arrived.
                Ui.Pump(() => ui.Game.Asset != shown && !ui.Window.IsBusy && thumbnail != null);
                Assert.Equal(0x89, thumbnail[0]);

                var panel = ui.Find<PropertyPanel>("profilePropertyPanel");
                Assert.Equal(1, panel.NumProperties);
                // Starting from one property, a mask of 1 should leave none, and the count is
                // checked right after Send with no pumping.
                messenger.Send(new PropertyMaskMessage { Mask = 1 });
                Assert.Equal(0, panel.NumProperties);

                string prompt = null;
                Ui.Answer<Gtk.MessageDialog>(d => (prompt = d.Title + ": " + d.Text) != null && Respond(d, Gtk.ResponseType.Close));
                messenger.Send(new UserPromptMessage("Note", "Saved", UserPromptMessage.MessageType.Info));
                Ui.Pump(() => prompt != null);
                Assert.Equal("Note: Saved", prompt);
            }
        }

        /// <summary>
        /// Always returns true after responding, so it can end a &amp;&amp; chain inside an Answer
        /// lambda.
        /// </summary>
        internal static bool Respond(Gtk.Dialog dialog, Gtk.ResponseType response)
        {
            dialog.Respond(response);
            return true;
        }
    }
}
