/*
 * Checks how the window ends. OK must save a thumbnail the size of the viewport, Cancel and
 * closing must ask before quitting, and the open button must pass the preview file to the
 * desktop's handler. Quitting is checked by running the GTK main loop through Ui.RunUntilQuit. The
 * first two tests also check that the preview file the game shows is deleted only once the window
 * quits.
 */
using System;
using System.IO;
using Xunit;

namespace WaveAssetViewer.Tests
{
    public class LifecycleTests
    {
        [Fact]
        public void OkSavesThumbnailOfTheViewportQuitsAndDeletesThePreview()
        {
            using (var ui = new Ui(null, "crate.png.winfo"))
            {
                var viewport = ui.Find<Gtk.Widget>("viewport");
                Gdk.Rectangle before = viewport.Allocation;
                // Resizing changes the viewport's size, so a thumbnail of that size can be told
                // apart from a default one; the pump waits for the new height.
                ui.Window.Resize(900, 700);
                Ui.Pump(() => viewport.Allocation.Height != before.Height);
                string preview = ui.Game.Asset.AssetPath;
                Gdk.Rectangle size = viewport.Allocation;

                // RunUntilQuit returns false if OK did not quit the main loop within 10 seconds.
                Assert.True(Ui.RunUntilQuit(() => ui.Find<Gtk.Button>("OKButton").Click()));
                var thumbnail = new Gdk.Pixbuf(ui.Saved().Thumbnail);
                Assert.Equal(size.Width, thumbnail.Width);
                Assert.Equal(size.Height, thumbnail.Height);
                // The preview the game had loaded must be removed on quit.
                Assert.False(File.Exists(preview));
            }
        }

        /// <summary>
        /// A null button sends a delete event to the window, the same event closing it sends.
        /// </summary>
        [Theory]
        [InlineData("CancelButton")]
        [InlineData(null)]
        public void CancelAndCloseAskFirst(string button)
        {
            using (var ui = new Ui(null, "crate.png.winfo"))
            {
                string preview = ui.Game.Asset.AssetPath;
                Action cancel = () =>
                {
                    if (button != null)
                    {
                        ui.Find<Gtk.Button>(button).Click();
                    }
                    else
                    {
                        ui.Window.ProcessEvent(Gdk.EventHelper.New(Gdk.EventType.Delete));
                    }
                };

                string question = null;
                // The first answer says No and records the dialog's title, so the window must stay
                // open and keep its preview.
                Ui.Answer<Gtk.MessageDialog>(d => (question = d.Title) != null && WindowTests.Respond(d, Gtk.ResponseType.No));
                // done calls cancel a single time and returns true at once, so Pump itself runs no
                // iterations; the checks after it need the question answered by the time cancel
                // returns.
                Ui.Pump(() => { cancel(); return true; });
                Assert.Equal("Cancel?", question);
                Assert.True(File.Exists(preview));

                Ui.Answer<Gtk.MessageDialog>(d => WindowTests.Respond(d, Gtk.ResponseType.Yes));
                // Answered Yes, the same action must quit the main loop and delete the preview.
                Assert.True(Ui.RunUntilQuit(cancel));
                Assert.False(File.Exists(preview));
            }
        }

        [Fact]
        public void OpenAssetHandsThePreviewToTheDefaultHandler()
        {
            using (var ui = new Ui(null, "crate.png.winfo"))
            {
                // A stand-in for the desktop's handler, first on PATH, notes what it was given.
                string opened = Path.Combine(ui.Content, "opened.txt");
                // The script writes its first argument to opened.txt, and chmod makes it
                // executable so PATH lookup can run it.
                File.WriteAllText(Path.Combine(ui.Content, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + "\n");
                Mono.Unix.Native.Syscall.chmod(Path.Combine(ui.Content, "xdg-open"), Mono.Unix.Native.FilePermissions.ACCESSPERMS);
                string path = Environment.GetEnvironmentVariable("PATH");
                // Content goes first on PATH so this script is found before any system xdg-open;
                // PATH is restored in finally.
                Environment.SetEnvironmentVariable("PATH", ui.Content + ":" + path);
                try
                {
                    ui.Find<Gtk.Button>("openButton").Click();
                    Ui.Pump(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0);
                    Assert.Equal("file://" + ui.Game.Asset.AssetPath, File.ReadAllText(opened).Trim());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }
    }
}
