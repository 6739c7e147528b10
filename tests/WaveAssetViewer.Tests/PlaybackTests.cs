/*
 * Checks the playback bars for sound, model and sprite sheet assets against the Game behind the
 * viewport, and the list of sprites in a sprite sheet. For each bar the test clicks stop, loop and
 * play, then reads back the game's IsPlaying, Loop and Animation. The sound case also checks that
 * the bar's widgets change only on the main loop's thread. The sheet case checks that a sheet with
 * no sprites disables its bar.
 */
using System.Linq;
using System.Threading;
using WaveEditor.Core;
using WaveEngine.Framework.Models.Assets;
using Xunit;

namespace WaveAssetViewer.Tests
{
    public class PlaybackTests
    {
        /// <summary>
        /// The third value is the animation the game should end up playing: none for a sound, the
        /// model combo's second entry, or the sheet's Viewer animation.
        /// </summary>
        [Theory]
        [InlineData("beep.wav.winfo", "soundBar2", null)]
        [InlineData("robot.obj.winfo", "modelBar", "Walk")]
        [InlineData("explosion.png.winfo", "spritesheetbar", "Viewer")]
        public void BarsPlayAndStopTheGame(string asset, string barName, string animation)
        {
            using (var ui = new Ui(null, asset))
            {
                Gtk.Widget bar = ui.Find<Gtk.Widget>(barName);
                if (barName == "soundBar2")
                {
                    // The sound bar starts playing on its own 2 seconds after the asset opens, and
                    // its buttons and progress change on the GTK main loop only.
                    int loop = Thread.CurrentThread.ManagedThreadId;
                    bool offLoop = false;
                    // Set once any watched property changes on another thread; the |= keeps it set
                    // after later calls.
                    GLib.NotifyHandler watch = (o, args) => offLoop |= Thread.CurrentThread.ManagedThreadId != loop;
                    var timeBar = ui.Find<Gtk.ProgressBar>("timeBar", bar);
                    timeBar.AddNotification("fraction", watch);
                    ui.Find<Gtk.Button>("playButton", bar).AddNotification("visible", watch);
                    // Waits for the automatic start and some progress before checking where the
                    // notifications ran.
                    Ui.Pump(() => ui.Game.IsPlaying && timeBar.Fraction > 0);
                    Assert.False(offLoop);
                }

                if (barName == "modelBar")
                {
                    var combo = ui.Find<Gtk.ComboBox>("animationCombo", bar);
                    // Idle is selected first; choosing index 1 picks Walk, which play must then
                    // use.
                    Ui.Pump(() => combo.ActiveText == "Idle");
                    combo.Active = 1;
                }

                // Stop must stop the game at once, without any pumping.
                ui.Find<Gtk.Button>("stopButton", bar).Click();
                Assert.False(ui.Game.IsPlaying);

                ui.Find<Gtk.ToggleButton>("loopButton", bar).Active = true;
                ui.Find<Gtk.Button>("playButton", bar).Click();
                Assert.True(ui.Game.IsPlaying);
                Assert.True(ui.Game.Loop);
                Assert.Equal(animation, ui.Game.Animation);
            }
        }

        [Fact]
        public void SpriteListShowsTheSpritesByName()
        {
            using (var ui = new Ui(null, "explosion.png.winfo"))
            {
                var list = ui.Find<Gtk.TreeView>("treeView", ui.Find<Gtk.Widget>("spriteList"));
                var names = Enumerable.Range(0, list.Model.IterNChildren()).Select(i =>
                {
                    Gtk.TreeIter row;
                    list.Model.IterNthChild(out row, i);
                    // Columns 1 and 2 of the list's model hold the file name and the size text.
                    return (string)list.Model.GetValue(row, 1) + " " + (string)list.Model.GetValue(row, 2);
                });
                // The names follow the sheet's Resources in order, each 32x32 pixels.
                Assert.Equal(new[] { "frame_a.png 32x32 px", "frame_b.png 32x32 px", "frame_c.png 32x32 px" }, names);
                Assert.True(ui.Find<Gtk.Widget>("spritesheetbar").Sensitive);
            }

            // A sheet with no sprites has nothing to play.
            using (var ui = new Ui(null, "explosion.png.winfo", false))
            {
                AssetModel sheet = ui.Saved();
                ((SpriteSheetModel)sheet.Asset).Resources.Clear();
                WaveEditorServices.SerializationService.Serialize(ui.AssetPath, sheet);
                ui.Open(null, "explosion.png.winfo");
                // With no sprites, the playback bar must become insensitive.
                Ui.Pump(() => !ui.Find<Gtk.Widget>("spritesheetbar").Sensitive);
            }
        }
    }
}
