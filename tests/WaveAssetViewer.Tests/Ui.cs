/*
 * Starts the program's MainWindow on a private temporary copy of the Content folder and drives it
 * from the test thread. Pump runs pending GTK events until a condition holds or a time limit
 * passes. RunUntilQuit runs the full main loop for actions that must end it. Answer polls from a
 * timer for a dialog to reply to. Find and All search the widget tree by type and name. Tests run
 * one at a time because all of them share one GTK main loop, the current folder, the environment
 * and the static services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using OpenTK;
using ViewportWidget = WaveAssetViewer.WaveIntegration.Viewport;
using WaveEditor.Core;
using WaveEditor.Core.Services;
using WaveEngine.Framework.Models.Assets;
using WaveMaterialEditor.Viewport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WaveAssetViewer.Tests
{
    /// <summary>
    /// Drives the program's window as a user would: opens it on a copy of the sample content,
    /// runs the GTK main loop, clicks its widgets and answers its dialogs.
    /// </summary>
    internal sealed class Ui : IDisposable
    {
        /// <summary>
        /// Runs once before the first Ui is made: OpenTK is set up with the native backend, then
        /// GTK is initialized.
        /// </summary>
        static Ui()
        {
            Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferNative });
            Gtk.Application.Init();
        }

        public Ui(string project, string asset, bool wait = true)
        {
            // As in the program, continuations after an await run where the awaited task ends.
            SynchronizationContext.SetSynchronizationContext(null);
            WaveEditorServices.MessengerService = new MessengerService();
            // Gives each test its own folder, so edits and saves never touch the build's Content
            // folder or another test's copy; Dispose deletes it.
            this.Content = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content"), this.Content);
            // AssetPath is the full path that Saved reads, set even when wait is false and nothing
            // is open yet.
            this.AssetPath = asset == null ? null : Path.Combine(this.Content, asset);
            // With wait false the caller opens the window itself, for example after changing the
            // content or the current folder.
            if (wait)
            {
                this.Open(project, asset);
            }
        }

        public string Content { get; private set; }

        public string AssetPath { get; private set; }

        public MainWindow Window { get; private set; }

        public Game Game
        {
            // Looked up on each call, so after Apply or a new Open it returns the game held by the
            // current viewport.
            get { return this.Find<ViewportWidget>("viewport").GameApp.Game; }
        }

        /// <summary>
        /// The text the status bar shows.
        /// </summary>
        public string Status
        {
            // Single throws unless the status bar holds exactly one label.
            get { return All(this.Find<Gtk.Statusbar>("statusBar")).OfType<Gtk.Label>().Single().Text; }
        }

        public void Open(params string[] args)
        {
            // A null stays an empty argument and other names become full paths inside the copy;
            // for example (null, "crate.png.winfo") gives "" and Content/crate.png.winfo.
            this.OpenAsGiven(args.Select(a => a == null ? string.Empty : Path.Combine(this.Content, a)).ToArray());
        }

        /// <summary>
        /// Opens the window on the command line as given: relative names start at the current folder.
        /// </summary>
        public void OpenAsGiven(params string[] args)
        {
            this.Window = new MainWindow(args);
            // Returns once the window is no longer busy and the viewport is initialized, or throws
            // after Pump's 15 seconds.
            Pump(() => !this.Window.IsBusy && this.Find<ViewportWidget>("viewport").IsInitialized);
        }

        public AssetModel Saved()
        {
            // Reads the .winfo as it is on disk now, so it shows only what Apply or OK has
            // written.
            return WaveEditorServices.SerializationService.Deserialize<AssetModel>(this.AssetPath);
        }

        public T Find<T>(string name = null, Gtk.Widget root = null) where T : Gtk.Widget
        {
            // Searches depth-first from root, parent before children; a null name takes the first
            // widget of type T, and First throws if none matches.
            return All(root ?? this.Window).OfType<T>().First(w => name == null || w.Name == name);
        }

        public void Apply()
        {
            Gtk.Button apply = this.Find<Gtk.Button>("ApplyButton");
            // Waits for Apply to turn on, clicks it, then waits until the window is no longer busy
            // and Apply is off again.
            Pump(() => apply.Sensitive);
            apply.Click();
            Pump(() => !this.Window.IsBusy && !apply.Sensitive);
        }

        /// <summary>
        /// Runs the main loop until the window quits it; false if it had not after 10 seconds.
        /// </summary>
        public static bool RunUntilQuit(Action action)
        {
            bool quit = true;
            // The action runs from the loop's first idle pass, after Run has started, so a Quit it
            // causes ends this Run.
            GLib.Idle.Add(() => { action(); return false; });
            // After 10 seconds the timeout quits the loop itself and marks the result false.
            uint timeout = GLib.Timeout.Add(10000, () => { quit = false; Gtk.Application.Quit(); return false; });
            Gtk.Application.Run();
            if (quit)
            {
                // An unused timeout is removed so it cannot quit a later run of the main loop.
                GLib.Source.Remove(timeout);
            }

            return quit;
        }

        /// <summary>
        /// Answers the next dialog of type T once it shows and answer returns true.
        /// </summary>
        public static void Answer<T>(Func<T, bool> answer) where T : Gtk.Dialog
        {
            // Polls every 50 ms while the loop runs; returning true keeps the timer alive, so it
            // stops only once a visible T is found and answer returns true.
            GLib.Timeout.Add(50, () =>
            {
                T dialog = Gtk.Window.ListToplevels().OfType<T>().FirstOrDefault(d => d.Visible);
                return dialog == null || !answer(dialog);
            });
        }

        public static void Pump(Func<bool> done, int milliseconds = 15000)
        {
            // The default limit is 15 seconds; done is checked before each round, so a condition
            // that already holds returns without touching the loop.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The window did not get there in time.");
                }

                while (Gtk.Application.EventsPending())
                {
                    // RunIteration(false) does not block, so pending events are drained and the
                    // loop then sleeps 5 ms before checking done again.
                    Gtk.Application.RunIteration(false);
                }

                Thread.Sleep(5);
            }
        }

        public static IEnumerable<Gtk.Widget> All(Gtk.Widget root)
        {
            // Yields root itself first, then each child's whole subtree in turn.
            yield return root;
            var container = root as Gtk.Container;
            if (container != null)
            {
                foreach (Gtk.Widget child in container.AllChildren)
                {
                    foreach (Gtk.Widget widget in All(child))
                    {
                        yield return widget;
                    }
                }
            }
        }

        public void Dispose()
        {
            // Skipped when the window was never opened or its handle is already zero.
            if (this.Window != null && this.Window.Handle != IntPtr.Zero)
            {
                this.Window.Destroy();
            }

            // Remaining events are drained before the temporary copy is deleted.
            Pump(() => !Gtk.Application.EventsPending());
            Directory.Delete(this.Content, true);
        }

        private static void CopyFolder(string from, string to)
        {
            // Copies files and then subfolders recursively; File.Copy throws if a target file
            // exists, which the fresh folder name rules out.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }

            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }
}
