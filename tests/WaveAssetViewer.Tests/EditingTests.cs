/*
 * Checks that edits made in the window reach the .winfo file. Each test opens a fresh copy of the
 * sample content through Ui, changes widgets as a user would, calls Ui.Apply and reads the file
 * back with Ui.Saved. The cases are a texture's width, which profile overrides are kept, and a
 * cube map face replaced through a file chooser.
 */
using System.IO;
using System.Linq;
using WaveEditor.GTKUtils.Widgets;
using WaveEngine.Framework.Models.Assets;
using WaveEngine.Framework.Models.Profiles;
using Xunit;

namespace WaveAssetViewer.Tests
{
    public class EditingTests
    {
        [Fact]
        public void EditTurnsApplyOnAndApplySavesAndExportsAgain()
        {
            using (var ui = new Ui(null, "crate.png.winfo"))
            {
                Gtk.Button apply = ui.Find<Gtk.Button>("ApplyButton");
                // The test expects Apply to stay off until something is edited.
                Assert.False(apply.Sensitive);
                // Kept so it can be compared by reference after Apply, which must hand the game a
                // new asset object.
                var shown = ui.Game.Asset;

                // Takes the first spin button in the asset panel; for this texture that is Width,
                // as the check for 128 below relies on.
                ui.Find<Gtk.SpinButton>(null, ui.Find<PropertyPanel>("assetPropertyPanel")).Value = 128;
                // The edit's handlers run on the main loop, so the loop is pumped until Apply
                // turns on.
                Ui.Pump(() => apply.Sensitive);
                ui.Apply();

                AssetModel saved = ui.Saved();
                Assert.Equal(128, ((TextureModel)saved.Asset).Width);
                // The saved thumbnail must begin with the PNG signature, so it was rendered and
                // encoded rather than left empty.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, saved.Thumbnail.Take(4));
                Assert.NotSame(shown, ui.Game.Asset);
            }
        }

        [Fact]
        public void CheckedOverridesAreWrittenAndUncheckedRemoved()
        {
            using (var ui = new Ui("Game.weproj", "robot.obj.winfo"))
            {
                Gtk.CheckButton android = Ui.All(ui.Window).OfType<Gtk.CheckButton>().First(c => c.Label == "Override for Android profile");
                Gtk.CheckButton windows = Ui.All(ui.Window).OfType<Gtk.CheckButton>().First(c => c.Label == "Override for Windows profile");
                Assert.False(android.Active);
                // In the sample robot.obj.winfo the Windows override is present and Android's is
                // not, and the steps below flip both.
                Assert.True(windows.Active);

                android.Active = true;
                windows.Active = false;
                ui.Apply();
                // Default stays first, the Android override is added as a ModelProfileModel (the
                // model asset's profile type), and Windows is dropped.
                Assert.Equal(new[] { "Default", "Android" }, ui.Saved().Asset.Profiles.Select(p => p.Name));
                Assert.IsType<ModelProfileModel>(ui.Saved().Asset.Profiles[1]);

                // Unchecking an override that was just saved removes it on the next Apply.
                android.Active = false;
                ui.Apply();
                Assert.Equal(new[] { "Default" }, ui.Saved().Asset.Profiles.Select(p => p.Name));
            }
        }

        [Fact]
        public void ReplacedCubeMapFaceIsSaved()
        {
            // The current folder is changed below, so it is restored in finally even if an assert
            // fails.
            string current = Directory.GetCurrentDirectory();
            try
            {
                using (var ui = new Ui(null, "sky.png.winfo", false))
                {
                    // As in the start command, the asset is named relative to the current folder,
                    // and the chooser gives a full name beside it, which is stored relative.
                    Directory.SetCurrentDirectory(ui.Content);
                    ui.OpenAsGiven(string.Empty, "sky.png.winfo");
                    string image = Path.Combine(ui.Content, "crate.png");
                    // Queued before the click: the chooser is answered with a full path to
                    // crate.png, and Accept is sent only after that name has stuck.
                    Ui.Answer<Gtk.FileChooserDialog>(d => d.SetFilename(image) && d.Filename == image && WindowTests.Respond(d, Gtk.ResponseType.Accept));
                    ui.Find<Gtk.Button>("NegativeZ").Click();
                    var entries = Ui.All(ui.Find<PropertyPanel>("assetPropertyPanel")).OfType<Gtk.Entry>().ToList();
                    Assert.Contains("crate.png", entries.Select(entry => entry.Text));

                    // A face typed in the panel shows in the widget: this one has no file.
                    entries.First(entry => entry.Text == "sky/px.png").Text = "none.png";
                    // PositiveX now names a missing file, so its button image has no pixbuf, while
                    // NegativeX still shows its image.
                    Assert.Null(ui.Find<Gtk.Image>(null, ui.Find<Gtk.Button>("PositiveX")).Pixbuf);
                    Assert.NotNull(ui.Find<Gtk.Image>(null, ui.Find<Gtk.Button>("NegativeX")).Pixbuf);
                    ui.Apply();
                    // The chosen face is stored relative to the asset's folder, and faces left
                    // alone keep their values.
                    Assert.Equal("crate.png", ((CubeMapModel)ui.Saved().Asset).NegativeZ);
                    Assert.Equal("sky/nx.png", ((CubeMapModel)ui.Saved().Asset).NegativeX);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }
    }
}
