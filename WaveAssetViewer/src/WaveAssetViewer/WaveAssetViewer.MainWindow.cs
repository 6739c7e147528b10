/*
 * Builds the window's widget tree and connects its event handlers. Along the top, hpaned5 splits a
 * left side from a right side. The left side, hpaned1, holds the sprite list next to a column
 * containing the viewport, the scene label and the model, sprite-sheet and sound bars. The right
 * side holds the cube map widget, a scrolled asset property panel, a notebook whose "Default" page
 * contains profilePropertyPanel, and the Apply row. Below these come the Open, OK and Cancel
 * buttons and the status bar. The constructor calls Build before anything else, so every field is
 * set before it is used.
 */
namespace WaveAssetViewer {
    public partial class MainWindow {
        /// <summary>
        /// Top-level box stacking the main pane, the button row and the status bar.
        /// </summary>
        private global::Gtk.VBox root;

        /// <summary>
        /// Splits the preview from the property column; the constructor keeps at least MinSize
        /// pixels to the right of its divider.
        /// </summary>
        private global::Gtk.HPaned hpaned5;

        /// <summary>
        /// Splits the sprite list from the viewport column; HideBars collapses it to position 0.
        /// </summary>
        private global::Gtk.HPaned hpaned1;

        private global::WaveAssetViewer.SpriteListWidget spriteList;

        private global::Gtk.VBox vbox4;

        /// <summary>
        /// Hosts the engine game; its Initialized event triggers OnStart.
        /// </summary>
        private global::WaveAssetViewer.WaveIntegration.Viewport viewport;

        /// <summary>
        /// Shows asset statistics such as mesh counts, image size or sound format.
        /// </summary>
        private global::Gtk.Label sceneLabel;

        private global::WaveAssetViewer.ModelBar modelBar;

        private global::WaveAssetViewer.SpriteSheetBar spritesheetbar;

        private global::WaveAssetViewer.GTK.Widgets.SoundBar soundBar2;

        private global::Gtk.VBox vbox2;

        private global::WaveAssetViewer.CubeMapWidget cubemapwidget1;

        private global::Gtk.ScrolledWindow scrolledwindow2;

        private global::WaveEditor.GTKUtils.Widgets.PropertyPanel assetPropertyPanel;

        private global::Gtk.VBox vbox3;

        /// <summary>
        /// The first page is "Default"; OnStart appends one page per project profile, each labelled
        /// with a platform icon.
        /// </summary>
        private global::Gtk.Notebook profileTabPanel;

        private global::Gtk.ScrolledWindow scrolledwindow1;

        private global::Gtk.VBox vbox6;

        /// <summary>
        /// Edits the asset's first stored profile, shown on the "Default" page.
        /// </summary>
        private global::WaveEditor.GTKUtils.Widgets.PropertyPanel profilePropertyPanel;

        private global::Gtk.Label label1;

        /// <summary>
        /// Row holding the Apply button; OnStart sets it visible.
        /// </summary>
        private global::Gtk.HBox applyHolder;

        private global::Gtk.Button ApplyButton;

        private global::Gtk.HBox hbox2;

        private global::Gtk.Button openButton;

        private global::Gtk.Button OKButton;

        private global::Gtk.Button CancelButton;

        private global::Gtk.Statusbar statusBar;

        /// <summary>
        /// Constructs and packs every widget, shows them all, then attaches the handlers last.
        /// </summary>
        protected virtual void Build() {
            // Widget WaveAssetViewer.MainWindow
            this.WidthRequest = 320;
            // The window can shrink to 320 by 320 pixels but opens at 1024 by 800.
            this.HeightRequest = 320;
            this.Name = "WaveAssetViewer.MainWindow";
            this.Title = global::Mono.Unix.Catalog.GetString("Asset Viewer");
            // Asks the window manager to keep the window at the centre of the screen.
            this.WindowPosition = global::Gtk.WindowPosition.CenterAlways;
            this.DefaultWidth = 1024;
            this.DefaultHeight = 800;
            // Container child WaveAssetViewer.MainWindow.Gtk.Container+ContainerChild
            this.root = new global::Gtk.VBox();
            this.root.Name = "root";
            // Container child root.Gtk.Box+BoxChild
            this.hpaned5 = new global::Gtk.HPaned();
            this.hpaned5.CanFocus = true;
            this.hpaned5.Name = "hpaned5";
            // Starting divider position; the SizeAllocated handler moves it left whenever fewer
            // than MinSize pixels remain on the right.
            this.hpaned5.Position = 600;
            this.hpaned5.BorderWidth = 8;
            // Container child hpaned5.Gtk.Paned+PanedChild
            this.hpaned1 = new global::Gtk.HPaned();
            this.hpaned1.CanFocus = true;
            this.hpaned1.Name = "hpaned1";
            // Starting width of the sprite list; HideBars sets it to 0 unless the asset is a
            // sprite sheet.
            this.hpaned1.Position = 200;
            // Container child hpaned1.Gtk.Paned+PanedChild
            this.spriteList = new global::WaveAssetViewer.SpriteListWidget();
            // Subscribes the widget to button presses.
            this.spriteList.Events = global::Gdk.EventMask.ButtonPressMask;
            this.spriteList.Name = "spriteList";
            this.spriteList.Static = false;
            this.spriteList.Ascending = true;
            this.hpaned1.Add(this.spriteList);
            global::Gtk.Paned.PanedChild w1 = (global::Gtk.Paned.PanedChild)this.hpaned1[this.spriteList];
            // The sprite list keeps its width when hpaned1 grows, and the viewport column takes
            // the extra space.
            w1.Resize = false;
            // Container child hpaned1.Gtk.Paned+PanedChild
            this.vbox4 = new global::Gtk.VBox();
            this.vbox4.Name = "vbox4";
            this.vbox4.Spacing = 6;
            // Container child vbox4.Gtk.Box+BoxChild
            this.viewport = new global::WaveAssetViewer.WaveIntegration.Viewport();
            this.viewport.Name = "viewport";
            this.viewport.IsMinimized = false;
            this.vbox4.Add(this.viewport);
            global::Gtk.Box.BoxChild w2 = (global::Gtk.Box.BoxChild)this.vbox4[this.viewport];
            // Added with the default packing, so the viewport expands to fill the column while the
            // bars below take only their natural height.
            w2.Position = 0;
            // Container child vbox4.Gtk.Box+BoxChild
            this.sceneLabel = new global::Gtk.Label();
            this.sceneLabel.Name = "sceneLabel";
            this.vbox4.Add(this.sceneLabel);
            global::Gtk.Box.BoxChild w3 = (global::Gtk.Box.BoxChild)this.vbox4[this.sceneLabel];
            w3.Position = 1;
            w3.Expand = false;
            w3.Fill = false;
            // Container child vbox4.Gtk.Box+BoxChild
            this.modelBar = new global::WaveAssetViewer.ModelBar();
            this.modelBar.Events = global::Gdk.EventMask.ButtonPressMask;
            this.modelBar.Name = "modelBar";
            this.modelBar.IsPlaying = false;
            this.vbox4.Add(this.modelBar);
            global::Gtk.Box.BoxChild w4 = (global::Gtk.Box.BoxChild)this.vbox4[this.modelBar];
            w4.Position = 2;
            w4.Expand = false;
            w4.Fill = false;
            // Container child vbox4.Gtk.Box+BoxChild
            this.spritesheetbar = new global::WaveAssetViewer.SpriteSheetBar();
            this.spritesheetbar.Events = global::Gdk.EventMask.ButtonPressMask;
            this.spritesheetbar.Name = "spritesheetbar";
            this.spritesheetbar.IsPlaying = false;
            this.vbox4.Add(this.spritesheetbar);
            global::Gtk.Box.BoxChild w5 = (global::Gtk.Box.BoxChild)this.vbox4[this.spritesheetbar];
            w5.Position = 3;
            w5.Expand = false;
            w5.Fill = false;
            // Container child vbox4.Gtk.Box+BoxChild
            this.soundBar2 = new global::WaveAssetViewer.GTK.Widgets.SoundBar();
            this.soundBar2.Events = global::Gdk.EventMask.ButtonPressMask;
            this.soundBar2.Name = "soundBar2";
            this.soundBar2.IsPlaying = false;
            this.vbox4.Add(this.soundBar2);
            global::Gtk.Box.BoxChild w6 = (global::Gtk.Box.BoxChild)this.vbox4[this.soundBar2];
            w6.Position = 4;
            w6.Expand = false;
            w6.Fill = false;
            this.hpaned1.Add(this.vbox4);
            this.hpaned5.Add(this.hpaned1);
            global::Gtk.Paned.PanedChild w8 = (global::Gtk.Paned.PanedChild)this.hpaned5[this.hpaned1];
            // The left side of hpaned5 is not resized when the window grows.
            w8.Resize = false;
            // Container child hpaned5.Gtk.Paned+PanedChild
            this.vbox2 = new global::Gtk.VBox();
            // Asks for 450 pixels for the property column, more than the MinSize the divider
            // handler guarantees.
            this.vbox2.WidthRequest = 450;
            this.vbox2.Name = "vbox2";
            // Container child vbox2.Gtk.Box+BoxChild
            this.cubemapwidget1 = new global::WaveAssetViewer.CubeMapWidget();
            this.cubemapwidget1.WidthRequest = MinSize;
            this.cubemapwidget1.Events = global::Gdk.EventMask.ButtonPressMask;
            this.cubemapwidget1.Name = "cubemapwidget1";
            this.vbox2.Add(this.cubemapwidget1);
            global::Gtk.Box.BoxChild w9 = (global::Gtk.Box.BoxChild)this.vbox2[this.cubemapwidget1];
            w9.Position = 0;
            // Not expanded, so the cube map widget takes its natural height and the scrolled asset
            // panel receives the spare space.
            w9.Expand = false;
            // Container child vbox2.Gtk.Box+BoxChild
            this.scrolledwindow2 = new global::Gtk.ScrolledWindow();
            this.scrolledwindow2.CanFocus = true;
            this.scrolledwindow2.Name = "scrolledwindow2";
            // Switches off the horizontal scrollbar so the asset property panel wraps to the pane
            // width instead of scrolling sideways.
            this.scrolledwindow2.HscrollbarPolicy = global::Gtk.PolicyType.Never;
            this.scrolledwindow2.ShadowType = global::Gtk.ShadowType.In;
            // Container child scrolledwindow2.Gtk.Container+ContainerChild
            global::Gtk.Viewport w10 = new global::Gtk.Viewport();
            w10.ShadowType = global::Gtk.ShadowType.None;
            // Container child GtkViewport1.Gtk.Container+ContainerChild
            this.assetPropertyPanel = new global::WaveEditor.GTKUtils.Widgets.PropertyPanel();
            this.assetPropertyPanel.Events = global::Gdk.EventMask.ButtonPressMask;
            this.assetPropertyPanel.Name = "assetPropertyPanel";
            // Starts unmasked; only the profile panel's mask is later changed, by OnMaskMessage.
            this.assetPropertyPanel.Mask = 0;
            w10.Add(this.assetPropertyPanel);
            this.scrolledwindow2.Add(w10);
            this.vbox2.Add(this.scrolledwindow2);
            global::Gtk.Box.BoxChild w13 = (global::Gtk.Box.BoxChild)this.vbox2[this.scrolledwindow2];
            w13.Position = 1;
            w13.Padding = 6;
            // Container child vbox2.Gtk.Box+BoxChild
            this.vbox3 = new global::Gtk.VBox();
            this.vbox3.Name = "vbox3";
            this.vbox3.Spacing = 6;
            // Container child vbox3.Gtk.Box+BoxChild
            this.profileTabPanel = new global::Gtk.Notebook();
            this.profileTabPanel.CanFocus = true;
            this.profileTabPanel.Name = "profileTabPanel";
            // Set before any page is added to the notebook.
            this.profileTabPanel.CurrentPage = 0;
            // Container child profileTabPanel.Gtk.Notebook+NotebookChild
            this.scrolledwindow1 = new global::Gtk.ScrolledWindow();
            this.scrolledwindow1.CanFocus = true;
            this.scrolledwindow1.Name = "scrolledwindow1";
            this.scrolledwindow1.ShadowType = global::Gtk.ShadowType.In;
            this.scrolledwindow1.BorderWidth = 8;
            // Container child scrolledwindow1.Gtk.Container+ContainerChild
            global::Gtk.Viewport w14 = new global::Gtk.Viewport();
            w14.ShadowType = global::Gtk.ShadowType.None;
            // Container child GtkViewport.Gtk.Container+ContainerChild
            this.vbox6 = new global::Gtk.VBox();
            this.vbox6.Name = "vbox6";
            this.vbox6.Spacing = 6;
            this.vbox6.BorderWidth = 8;
            // Container child vbox6.Gtk.Box+BoxChild
            this.profilePropertyPanel = new global::WaveEditor.GTKUtils.Widgets.PropertyPanel();
            this.profilePropertyPanel.Events = global::Gdk.EventMask.ButtonPressMask;
            this.profilePropertyPanel.Name = "profilePropertyPanel";
            this.profilePropertyPanel.Mask = 0;
            this.vbox6.Add(this.profilePropertyPanel);
            global::Gtk.Box.BoxChild w15 = (global::Gtk.Box.BoxChild)this.vbox6[this.profilePropertyPanel];
            w15.Position = 0;
            w15.Expand = false;
            w15.Fill = false;
            w14.Add(this.vbox6);
            this.scrolledwindow1.Add(w14);
            // This scrolled window becomes the "Default" page, labelled below.
            this.profileTabPanel.Add(this.scrolledwindow1);
            // Notebook tab
            this.label1 = new global::Gtk.Label();
            this.label1.Name = "label1";
            this.label1.LabelProp = global::Mono.Unix.Catalog.GetString("Default");
            this.profileTabPanel.SetTabLabel(this.scrolledwindow1, this.label1);
            this.label1.ShowAll();
            this.vbox3.Add(this.profileTabPanel);
            global::Gtk.Box.BoxChild w18 = (global::Gtk.Box.BoxChild)this.vbox3[this.profileTabPanel];
            w18.Position = 0;
            // Container child vbox3.Gtk.Box+BoxChild
            this.applyHolder = new global::Gtk.HBox();
            this.applyHolder.Name = "applyHolder";
            this.applyHolder.Spacing = 6;
            // Container child applyHolder.Gtk.Box+BoxChild
            this.ApplyButton = new global::Gtk.Button();
            this.ApplyButton.WidthRequest = 100;
            this.ApplyButton.CanFocus = true;
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.UseUnderline = true;
            this.ApplyButton.Label = global::Mono.Unix.Catalog.GetString("Apply");
            this.applyHolder.Add(this.ApplyButton);
            global::Gtk.Box.BoxChild w19 = (global::Gtk.Box.BoxChild)this.applyHolder[this.ApplyButton];
            // Packed from the end so the Apply button sits at the right edge of its row.
            w19.PackType = global::Gtk.PackType.End;
            // Ends up right-aligned in its row, since Apply is the only child packed there.
            w19.Position = 2;
            w19.Expand = false;
            w19.Fill = false;
            this.vbox3.Add(this.applyHolder);
            global::Gtk.Box.BoxChild w20 = (global::Gtk.Box.BoxChild)this.vbox3[this.applyHolder];
            w20.Position = 1;
            w20.Expand = false;
            w20.Fill = false;
            this.vbox2.Add(this.vbox3);
            global::Gtk.Box.BoxChild w21 = (global::Gtk.Box.BoxChild)this.vbox2[this.vbox3];
            w21.Position = 2;
            // The notebook block takes its natural height, leaving the asset panel's scrolled
            // window as the one that grows.
            w21.Expand = false;
            this.hpaned5.Add(this.vbox2);
            global::Gtk.Paned.PanedChild w22 = (global::Gtk.Paned.PanedChild)this.hpaned5[this.vbox2];
            // Resize true on this child only, so the width the window gains goes to the property
            // column while the left pane keeps its size.
            w22.Resize = true;
            this.root.Add(this.hpaned5);
            global::Gtk.Box.BoxChild w23 = (global::Gtk.Box.BoxChild)this.root[this.hpaned5];
            w23.Position = 0;
            // Container child root.Gtk.Box+BoxChild
            this.hbox2 = new global::Gtk.HBox();
            this.hbox2.Name = "hbox2";
            this.hbox2.Spacing = 6;
            this.hbox2.BorderWidth = 8;
            // Container child hbox2.Gtk.Box+BoxChild
            this.openButton = new global::Gtk.Button();
            this.openButton.CanFocus = true;
            this.openButton.Name = "openButton";
            this.openButton.UseUnderline = true;
            this.openButton.Label = global::Mono.Unix.Catalog.GetString("Open Asset...");
            this.hbox2.Add(this.openButton);
            global::Gtk.Box.BoxChild w24 = (global::Gtk.Box.BoxChild)this.hbox2[this.openButton];
            w24.Position = 0;
            w24.Expand = false;
            w24.Fill = false;
            // Container child hbox2.Gtk.Box+BoxChild
            this.OKButton = new global::Gtk.Button();
            this.OKButton.WidthRequest = 100;
            this.OKButton.CanFocus = true;
            this.OKButton.Name = "OKButton";
            this.OKButton.UseUnderline = true;
            this.OKButton.Label = global::Mono.Unix.Catalog.GetString("OK");
            this.hbox2.Add(this.OKButton);
            global::Gtk.Box.BoxChild w25 = (global::Gtk.Box.BoxChild)this.hbox2[this.OKButton];
            // Among the children packed from the end, OK comes first and so sits at the far right,
            // with Cancel to its left; Open is packed from the start and sits on the left.
            w25.PackType = global::Gtk.PackType.End;
            w25.Position = 2;
            w25.Expand = false;
            w25.Fill = false;
            // Container child hbox2.Gtk.Box+BoxChild
            this.CancelButton = new global::Gtk.Button();
            this.CancelButton.WidthRequest = 100;
            this.CancelButton.CanFocus = true;
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseUnderline = true;
            this.CancelButton.Label = global::Mono.Unix.Catalog.GetString("Cancel");
            this.hbox2.Add(this.CancelButton);
            global::Gtk.Box.BoxChild w26 = (global::Gtk.Box.BoxChild)this.hbox2[this.CancelButton];
            w26.PackType = global::Gtk.PackType.End;
            w26.Position = 3;
            w26.Expand = false;
            w26.Fill = false;
            // The button row and the status bar are not expanded, so hpaned5 receives all the
            // extra height of the window.
            this.root.Add(this.hbox2);
            global::Gtk.Box.BoxChild w27 = (global::Gtk.Box.BoxChild)this.root[this.hbox2];
            w27.Position = 1;
            w27.Expand = false;
            w27.Fill = false;
            // Container child root.Gtk.Box+BoxChild
            this.statusBar = new global::Gtk.Statusbar();
            this.statusBar.Name = "statusBar";
            this.statusBar.Spacing = 6;
            // Turns off the status bar's resize grip.
            this.statusBar.HasResizeGrip = false;
            this.root.Add(this.statusBar);
            global::Gtk.Box.BoxChild w28 = (global::Gtk.Box.BoxChild)this.root[this.statusBar];
            w28.Position = 2;
            w28.Expand = false;
            w28.Fill = false;
            this.Add(this.root);
            if (this.Child != null) {
                // Shows every widget, including the type-specific bars; the constructor hides
                // those with HideBars right after Build returns.
                this.Child.ShowAll();
            }
            this.Show();
            // Handlers are attached only after the tree is complete; the methods they call are
            // defined in the other part of this class.
            this.DeleteEvent += new global::Gtk.DeleteEventHandler(this.OnDeleteEvent);
            this.ApplyButton.Clicked += new global::System.EventHandler(this.OnApplyClicked);
            this.openButton.Clicked += new global::System.EventHandler(this.OnOpenButtonClicked);
            this.CancelButton.Clicked += new global::System.EventHandler(this.OnCancelClicked);
            this.OKButton.Clicked += new global::System.EventHandler(this.OnOKClicked);
        }
    }
}
