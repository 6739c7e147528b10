/*
 * A GTK widget that plays a sound asset and shows how far playback has got. Build lays out a
 * progress bar and loop, stop and play buttons in one row. Init must run after Asset is set: it
 * reads the asset's first profile, subscribes to StopCommand messages, starts a 50 ms timer and
 * begins playback two seconds later. Play and stop go out as PlayCommand and StopCommand through
 * the messenger service. The isPlaying flag is shared between the GTK thread and the timer's pool
 * thread, and each tick turns the time since startTime into a bar fraction.
 */
using System;
using WaveEngine.Framework.Models.Assets;
using WaveEngine.Framework.Models.Profiles;
using System.Threading.Tasks;
using WaveAssetViewer.Viewport.Manager;
using WaveAssetViewer.Viewport.Commands;
using System.IO;
using WaveEditor.Core;

namespace WaveAssetViewer.GTK.Widgets {
	[System.ComponentModel.ToolboxItem(true)]
	public class SoundBar : Gtk.Bin {

		private Gtk.HBox soundBar;
		private Gtk.ProgressBar timeBar;
		private Gtk.ToggleButton loopButton;
		private Gtk.Button stopButton;
		private Gtk.Button playButton;

		private bool isPlaying;
		private IAssetViewport viewport;
		/// <summary>
		/// Tick period in milliseconds, which gives about 20 bar updates a second.
		/// </summary>
		private const double Interval = 50;
		/// <summary>
		/// Must be set before Init, which reads Profiles[0], and before any tick, since ticks read
		/// Duration.
		/// </summary>
		public SoundModel Asset;
		private SoundProfileModel profile;
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the GTK main loop.
		/// </summary>
		private System.Timers.Timer timer;
		/// <summary>
		/// Set by Play and by loop toggling, and OnTick measures progress from it.
		/// </summary>
		private DateTime startTime;

		/// <summary>
		/// The bar sits at box position 0 and is the only child that expands; the three buttons
		/// keep their natural size at positions 1 to 3. Icons are loaded from Resources under the
		/// application base directory.
		/// </summary>
		protected virtual void Build () {
			Stetic.BinContainer.Attach (this);
			this.Name = "WaveAssetViewer.GTK.Widgets.SoundBar";

			this.soundBar = new Gtk.HBox ();
			this.soundBar.Name = "soundBar";
			this.soundBar.Spacing = 6;

			this.timeBar = new Gtk.ProgressBar ();
			// Insensitive, so the bar only displays progress and takes no input.
			this.timeBar.Sensitive = false;
			this.timeBar.Name = "timeBar";
			this.soundBar.Add (this.timeBar);
			Gtk.Box.BoxChild timeBarChild = (Gtk.Box.BoxChild)this.soundBar[this.timeBar];
			timeBarChild.Position = 0;

			this.loopButton = new Gtk.ToggleButton ();
			this.loopButton.CanFocus = true;
			this.loopButton.Name = "loopButton";
			this.loopButton.UseUnderline = true;
			this.loopButton.Relief = Gtk.ReliefStyle.None;
			Gtk.Image loopImage = new Gtk.Image ();
			loopImage.Pixbuf = new Gdk.Pixbuf (System.IO.Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "./Resources/DarkTheme/Icons/repeat.png"));
			this.loopButton.Image = loopImage;
			this.soundBar.Add (this.loopButton);
			Gtk.Box.BoxChild loopButtonChild = (Gtk.Box.BoxChild)this.soundBar[this.loopButton];
			loopButtonChild.Position = 1;
			loopButtonChild.Expand = false;
			loopButtonChild.Fill = false;

			this.stopButton = new Gtk.Button ();
			this.stopButton.CanFocus = true;
			this.stopButton.Name = "stopButton";
			this.stopButton.UseUnderline = true;
			this.stopButton.Relief = Gtk.ReliefStyle.None;
			Gtk.Image stopImage = new Gtk.Image ();
			stopImage.Pixbuf = new Gdk.Pixbuf (System.IO.Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "./Resources/DarkTheme/Icons/stop.png"));
			this.stopButton.Image = stopImage;
			this.soundBar.Add (this.stopButton);
			Gtk.Box.BoxChild stopButtonChild = (Gtk.Box.BoxChild)this.soundBar[this.stopButton];
			stopButtonChild.Position = 2;
			stopButtonChild.Expand = false;
			stopButtonChild.Fill = false;

			this.playButton = new Gtk.Button ();
			this.playButton.CanFocus = true;
			this.playButton.Name = "playButton";
			this.playButton.UseUnderline = true;
			this.playButton.Relief = Gtk.ReliefStyle.None;
			Gtk.Image playImage = new Gtk.Image ();
			playImage.Pixbuf = new Gdk.Pixbuf (System.IO.Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "./Resources/DarkTheme/Icons/play.png"));
			this.playButton.Image = playImage;
			this.soundBar.Add (this.playButton);
			Gtk.Box.BoxChild playButtonChild = (Gtk.Box.BoxChild)this.soundBar[this.playButton];
			playButtonChild.Position = 3;
			playButtonChild.Expand = false;
			playButtonChild.Fill = false;

			this.Add (this.soundBar);
			// ShowAll makes the children visible, then Hide keeps the widget itself hidden until
			// its owner shows it.
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			this.Hide ();

			this.loopButton.Toggled += this.OnLoopToggled;
			this.stopButton.Clicked += this.OnStopClicked;
			this.playButton.Clicked += this.OnPlayClicked;
		}

		public SoundBar () {
			this.Build ();
		}

		internal async void Init (IAssetViewport assetViewport) {
			this.viewport = assetViewport;
			// Subscribes OnStop to StopCommand messages, so stops sent from elsewhere also reset
			// this bar.
			WaveEditorServices.MessengerService.Register<StopCommand> (this, this.OnStop, true);
			// The 'as' cast leaves profile null when the first profile is not a SoundProfileModel.
			this.profile = this.Asset.Profiles[0] as SoundProfileModel;
			this.timeBar.Fraction = 0;
			this.timer = new System.Timers.Timer (Interval);

			this.timer.Elapsed += this.OnTick;
			// The timer runs from here on, but OnTick does nothing until isPlaying is set.
			this.timer.Start ();

			// Playback starts on its own 2 seconds after Init, on the GTK main loop since the delay
			// ends on a pool thread.
			await Task.Delay (2000);
			Gtk.Application.Invoke ((sender, e) => this.Play ());
		}

		private void OnTick (object sender, System.Timers.ElapsedEventArgs e) {
			if (this.isPlaying) {
				// Both values are captured on the pool thread, so the main-loop callback draws the
				// tick's time, not the later redraw time.
				double duration = this.Asset.Duration.TotalSeconds;
				double elapsedSeconds = (DateTime.Now - this.startTime).TotalSeconds;
				// Elapsed time wraps at the sound's length. For example, with a 4 s sound and 5 s
				// elapsed, 5 % 4 = 1, giving 0.25. The timer ticks on a pool thread, so the bar is
				// moved on the GTK main loop, unless a stop got there first and reset it.
				Gtk.Application.Invoke ((s, args) => {
					if (this.isPlaying) {
						this.timeBar.Fraction = (elapsedSeconds % duration) / duration;
					}
				});
			}
		}

		/// <summary>
		/// The setter swaps the buttons, so only stop is shown while playing and only play
		/// otherwise.
		/// </summary>
		public bool IsPlaying {
			get { return this.isPlaying; }
			set {
				this.isPlaying = value;
				this.stopButton.Visible = value;
				this.playButton.Visible = !value;
			}
		}

		protected void OnPlayClicked (object sender, EventArgs e) {
			this.Play ();
		}

		/// <summary>
		/// Sends the loop toggle's current state with the PlayCommand, restarts the timer and
		/// records the start time that OnTick counts from.
		/// </summary>
		private void Play () {
			this.IsPlaying = true;
			WaveEditorServices.MessengerService.Send (new PlayCommand {
				Loop = this.loopButton.Active
			});

			this.timer.Start ();
			this.startTime = DateTime.Now;
		}

		/// <summary>
		/// Stops locally, then broadcasts StopCommand; the bar keeps its position unless OnStop
		/// also receives that message.
		/// </summary>
		protected void OnStopClicked (object sender, EventArgs e) {
			this.IsPlaying = false;
			WaveEditorServices.MessengerService.Send (new StopCommand ());
			this.timer.Stop ();
		}

		/// <summary>
		/// Toggling loop restarts the progress count from zero, but the loop state only reaches the
		/// player on the next Play.
		/// </summary>
		protected void OnLoopToggled (object sender, EventArgs e) {
			this.startTime = DateTime.Now;
			this.timeBar.Fraction = 0;
		}

		/// <summary>
		/// Handles StopCommand messages; unlike the stop button, it also rewinds the bar to zero.
		/// </summary>
		private void OnStop (WaveEditor.Core.Services.Interfaces.IMessage obj) {
			this.IsPlaying = false;
			this.timeBar.Fraction = 0;
			this.timer.Stop ();
		}
	}
}
