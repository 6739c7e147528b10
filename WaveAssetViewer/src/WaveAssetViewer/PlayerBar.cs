using System;
using WaveAssetViewer.Viewport.Commands;
using WaveEditor.Core;

namespace WaveAssetViewer
{
    /// <summary>
    /// The loop, stop and play buttons that the model and sprite sheet bars share, with the
    /// sound bar's icons. Play sends the animation the bar names to the game.
    /// </summary>
    public abstract class PlayerBar : Gtk.Bin
    {
        private Gtk.HBox bar;
        private Gtk.ToggleButton loopButton;
        private Gtk.Button stopButton;
        private Gtk.Button playButton;

        private bool isPlaying;

        /// <summary>
        /// The animation PlayCommand names.
        /// </summary>
        protected abstract string Animation { get; }

        /// <summary>
        /// The leading widget, if any, comes first in the row and takes the spare width.
        /// </summary>
        protected void Build(Gtk.Widget leading)
        {
            Stetic.BinContainer.Attach(this);

            this.bar = new Gtk.HBox();
            this.bar.Name = "bar";
            this.bar.Spacing = 6;
            if (leading != null)
            {
                this.bar.PackStart(leading, true, true, 0);
            }

            this.loopButton = new Gtk.ToggleButton();
            this.loopButton.Image = LoadIcon("repeat.png");
            this.stopButton = new Gtk.Button();
            this.stopButton.Image = LoadIcon("stop.png");
            this.playButton = new Gtk.Button();
            this.playButton.Image = LoadIcon("play.png");
            foreach (Gtk.Button button in new[] { this.loopButton, this.stopButton, this.playButton })
            {
                button.CanFocus = true;
                button.Relief = Gtk.ReliefStyle.None;
                this.bar.PackStart(button, false, false, 0);
            }

            this.loopButton.Name = "loopButton";
            this.stopButton.Name = "stopButton";
            this.playButton.Name = "playButton";

            this.Add(this.bar);
            if (this.Child != null)
            {
                this.Child.ShowAll();
            }

            // The bar starts hidden, as the sound bar does. Handlers are attached only after all
            // children exist.
            this.Hide();

            this.stopButton.Clicked += this.OnStopClicked;
            this.playButton.Clicked += this.OnPlayClicked;
        }

        public bool IsPlaying
        {
            get { return this.isPlaying; }
            // Only one of play and stop is visible, matching the playing state.
            set
            {
                this.isPlaying = value;
                this.stopButton.Visible = value;
                this.playButton.Visible = !value;
            }
        }

        protected void OnPlayClicked(object sender, EventArgs e)
        {
            this.IsPlaying = true;
            WaveEditorServices.MessengerService.Send(new PlayCommand
            {
                Loop = this.loopButton.Active,
                Animation = this.Animation
            });
        }

        protected void OnStopClicked(object sender, EventArgs e)
        {
            this.Stop();
        }

        protected void Stop()
        {
            this.IsPlaying = false;
            WaveEditorServices.MessengerService.Send(new StopCommand());
        }

        private static Gtk.Image LoadIcon(string file)
        {
            return new Gtk.Image(MainWindow.LoadIcon("Icons/" + file));
        }
    }
}
