/*
 * Opens one asset description (.winfo) file, shows a preview of it in an engine viewport, and lets
 * the user edit the asset and its per-profile export settings before saving back to the same file.
 * The asset comes either from the second command-line argument, with a project file as the first,
 * or from a file chooser. OnStart runs once, after the viewport reports it is initialized. It
 * reads the asset, sets up the widgets for the asset's type, and adds one notebook tab per project
 * profile, each with an override checkbox. It then calls Refresh, which exports the asset for
 * Linux into the temp directory and passes the result to the viewport. Property edits set IsDirty,
 * which together with IsBusy decides whether Apply is enabled. Apply and OK both call Save, which
 * merges the checked overrides into the asset's profile list, stores a thumbnail and rewrites the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using WaveAssetViewer.Viewport.Manager;
using WaveAssetViewer.Viewport.Messages;
using WaveEditor.Core;
using WaveEditor.Core.Helpers;
using WaveEditor.Core.Messages;
using WaveEditor.Core.Messages.AssetViewer;
using WaveEditor.Core.Shared.Messages.Global;
using WaveEditor.Core.ViewModels;
using WaveEditor.Exporter.Utils;
using WaveEditor.GTKUtils.Helpers;
using WaveEditor.GTKUtils.Widgets;
using WaveEngine.Common;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Models;
using WaveEngine.Framework.Models.Assets;
using WaveEngine.Framework.Models.Profiles;
using WaveEngine.Framework.Models.Settings.Categories;

namespace WaveAssetViewer
{
    public partial class MainWindow : Gtk.Window
    {
        /// <summary>
        /// Minimum width in pixels kept for the right-hand pane of hpaned5; Build also uses it as
        /// the cube map widget's width request.
        /// </summary>
        private const int MinSize = 400;

        /// <summary>
        /// Every preview export in Refresh targets this platform, whatever platforms the profiles
        /// name.
        /// </summary>
        private const PlatformType Platform = PlatformType.Linux;

        /// <summary>
        /// Set to the system temp path by the static constructor; Refresh writes exports here and
        /// Exit deletes their outputs.
        /// </summary>
        private static readonly string OutputDirectory;

        /// <summary>
        /// Put on the viewport's window when the asset is a 3D model.
        /// </summary>
        private static readonly Gdk.Cursor RotateCursor;

        /// <summary>
        /// Tab icons keyed by platform; OnStart indexes this with each project profile's platform,
        /// so every platform a project uses needs an entry.
        /// </summary>
        private static Dictionary<PlatformType, Gdk.Pixbuf> platformsIcons;

        /// <summary>
        /// Result of the latest export; the Open button opens its file and Exit deletes its
        /// outputs.
        /// </summary>
        private ExportResult exportResult;

        /// <summary>
        /// Project file path from the first argument; stays null when the asset comes from the file
        /// chooser, and then no per-profile tabs are built.
        /// </summary>
        private string weprojPath;

        private ProjectModel projectModel;

        /// <summary>
        /// One entry per project profile, pairing its checkbox, property panel and export profile;
        /// filled by OnStart and read by CheckProfile_Toggled and RefreshAssetModel.
        /// </summary>
        private Dictionary<ProfileModel, ProfileInfo> info;

        /// <summary>
        /// Null when no file was chosen or the file does not exist; OnStart and Save both check for
        /// that.
        /// </summary>
        private string assetPath;

        private AssetModel assetModel;

        /// <summary>
        /// The game hosted by the viewport, taken in OnStart and used to show exports, start the
        /// type-specific bars and capture thumbnails.
        /// </summary>
        private IAssetViewport assetViewport;

        /// <summary>
        /// Keeps OnStart to a single run for each window.
        /// </summary>
        private bool initialized;

        private bool isBusy;

        private bool isDirty;

        public static MainWindow Current { get; private set; }

        /// <summary>
        /// Setting this also recomputes whether Apply is enabled.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
                RefreshDirty();
            }
        }

        /// <summary>
        /// Setting this updates the status bar, the main pane's sensitivity and the Apply button.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RefreshBusy();
            }
        }

        /// <summary>
        /// Loads the shared platform icons once, resolved against the application's base directory
        /// through LoadIcon.
        /// </summary>
        static MainWindow()
        {
            OutputDirectory = System.IO.Path.GetTempPath();
            RotateCursor = new Gdk.Cursor(Gdk.CursorType.Exchange);
            platformsIcons = new Dictionary<PlatformType, Gdk.Pixbuf>();
            platformsIcons.Add(PlatformType.Android, LoadIcon("Icons/iconAndroid.png"));
            platformsIcons.Add(PlatformType.iOS, LoadIcon("Icons/iconIOS.png"));
            platformsIcons.Add(PlatformType.Linux, LoadIcon("Icons/iconLinux.png"));
            platformsIcons.Add(PlatformType.MacOS, LoadIcon("Icons/iconMac.png"));
            platformsIcons.Add(PlatformType.UWP, LoadIcon("Icons/iconUniversalApp.png"));
            platformsIcons.Add(PlatformType.Windows, LoadIcon("Icons/iconWindows.png"));
        }

        /// <summary>
        /// Builds the widgets, picks the asset and defers OnStart until the viewport is ready.
        /// </summary>
        public MainWindow(string[] args)
            : base(Gtk.WindowType.Toplevel)
        {
            Build();
            Current = this;
            SetIconFromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Resources/AppIcon.ico"));
            IsDirty = false;
            // The window starts busy: the pane is disabled and "Loading" shows until Refresh
            // finishes or OnStart finds no asset.
            IsBusy = true;
            // Hides every type-specific widget; GetExportProfiles later shows the one matching the
            // asset.
            HideBars();

            // Handlers are registered before the asset is looked for and before the viewport
            // starts, so the "Asset not found" prompt and messages sent while the first asset
            // loads are not lost.
            RegisterMessages();

            // Both a project path and an asset path are needed. With a single argument it is
            // ignored and the file chooser opens instead.
            if (args.Length > 1)
            {
                weprojPath = args[0];
                assetPath = args[1];
            }
            else
            {
                assetPath = SelectAsset();
            }

            // File.Exists returns false for null, so a cancelled file chooser also ends up in the
            // else branch.
            if (File.Exists(assetPath))
            {
                Title = string.Format("{0} - Asset Viewer", System.IO.Path.GetFileNameWithoutExtension(assetPath));
            }
            else
            {
                assetPath = null;
                WaveEditorServices.MessengerService.Send(new UserPromptMessage("Asset", "Asset not found", UserPromptMessage.MessageType.Error));
            }

            // Either way OnStart is posted to the GTK main loop, so it runs only after the
            // constructor has returned.
            if (!viewport.IsInitialized)
            {
                viewport.Initialized += (s, game) =>
                {
                    Gtk.Application.Invoke((sender, e) => OnStart());
                };
            }
            else
            {
                Gtk.Application.Invoke((sender, e) => OnStart());
            }

            // Keeps at least MinSize pixels to the right of the divider. With a 1000-pixel-wide
            // pane and the divider at 700, rightWidth is 300, so the divider moves to the pane's
            // width less 400, that is 600.
            hpaned5.SizeAllocated += (sender, e) =>
            {
                int rightWidth = hpaned5.Allocation.Width - hpaned5.Position;
                if (rightWidth < MinSize)
                {
                    hpaned5.Position = hpaned5.Allocation.Width - MinSize;
                }
            };
        }

        /// <summary>
        /// Resolves a resource path relative to the application's base directory and loads it as a
        /// pixbuf.
        /// </summary>
        internal static Gdk.Pixbuf LoadIcon(string resource)
        {
            return PixbufHelper.GetPixbuf(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileUtils.GetResourcePath(resource)));
        }

        /// <summary>
        /// Routes messenger messages to this window: prompts, scene text, thumbnails, refresh
        /// requests and property masks.
        /// </summary>
        private void RegisterMessages()
        {
            var messenger = WaveEditorServices.MessengerService;
            messenger.Register<UserPromptMessage>(this, message => ShowMessageDialog(message), true);
            messenger.Register<TextMessage>(this, OnSceneTextChanged, true);
            messenger.Register<ThumbnailMessage>(this, OnThumbnail, true);
            messenger.Register<RefreshAssetViewerMessage>(this, OnRefreshAssetViewer, true);
            messenger.Register<PropertyMaskMessage>(this, OnMaskMessage, true);
        }

        /// <summary>
        /// Changes the mask on the profile panel only; the asset panel keeps its own.
        /// </summary>
        private void OnMaskMessage(PropertyMaskMessage message)
        {
            profilePropertyPanel.Mask = message.Mask;
        }

        /// <summary>
        /// The label is changed from a callback posted to the GTK main loop, not inside the handler
        /// itself.
        /// </summary>
        private void OnSceneTextChanged(TextMessage obj)
        {
            Gtk.Application.Invoke((sender, e) =>
            {
                sceneLabel.Text = obj.Text;
            });
        }

        /// <summary>
        /// The prompt type is mapped to Gtk.MessageType by name, so Enum.Parse throws unless a
        /// member with the same name exists. Run still blocks until the dialog is closed, even
        /// after Modal is turned off.
        /// </summary>
        public void ShowMessageDialog(UserPromptMessage message)
        {
            Gtk.Application.Invoke((sender, e) =>
            {
                var messageType = (Gtk.MessageType)Enum.Parse(typeof(Gtk.MessageType), message.Type.ToString());
                var dialog = new Gtk.MessageDialog(this, Gtk.DialogFlags.Modal, messageType, Gtk.ButtonsType.Close, true, message.Message);
                dialog.Title = message.Title;
                dialog.Modal = false;
                dialog.Run();
                dialog.Destroy();
            });
        }

        /// <summary>
        /// Returns the chosen path, or null if the dialog is cancelled or closed; the filter lists
        /// only .winfo files.
        /// </summary>
        private string SelectAsset()
        {
            string result = null;
            var dialog = new Gtk.FileChooserDialog("Choose Asset", Toplevel as Gtk.Window, Gtk.FileChooserAction.Open);
            dialog.AddButton("Cancel", Gtk.ResponseType.Cancel);
            dialog.AddButton("Open", Gtk.ResponseType.Accept);
            dialog.SelectMultiple = false;

            var filter = new Gtk.FileFilter();
            filter.AddPattern("*.winfo");
            dialog.Filter = filter;

            if (dialog.Run() == (int)Gtk.ResponseType.Accept)
            {
                result = dialog.Filename;
            }

            dialog.Destroy();
            return result;
        }

        private void RefreshDirty()
        {
            RefreshApply();
        }

        /// <summary>
        /// Posted to the main loop; the Apply update it triggers reads IsBusy and IsDirty when it
        /// runs, not when it was posted.
        /// </summary>
        private void RefreshBusy()
        {
            Gtk.Application.Invoke((sender, e) =>
            {
                // The "Busy" context holds at most one "Loading" entry, and none when idle, so a
                // status pushed while busy, such as "Asset not found", shows once loading ends.
                statusBar.Pop(statusBar.GetContextId("Busy"));
                if (IsBusy)
                {
                    statusBar.Push(statusBar.GetContextId("Busy"), "Loading");
                }

                // Disables the whole preview-and-properties pane while an export is running.
                hpaned5.Sensitive = !isBusy;
                RefreshApply();
            });
        }

        /// <summary>
        /// Apply is enabled only while there are unsaved edits and no export is running.
        /// </summary>
        private void RefreshApply()
        {
            Gtk.Application.Invoke((sender, e) =>
            {
                ApplyButton.Sensitive = IsDirty && !IsBusy;
            });
        }

        /// <summary>
        /// Position 0 collapses the sprite list pane; only sprite sheets open it again, to 200.
        /// </summary>
        private void HideBars()
        {
            soundBar2.Visible = false;
            modelBar.Visible = false;
            cubemapwidget1.Visible = false;
            spriteList.Visible = false;
            hpaned1.Position = 0;
            spritesheetbar.Visible = false;
        }

        /// <summary>
        /// The order matters: the asset model must be read before GetExportProfiles sets up widgets
        /// from it, and the profile list it returns feeds both the project tabs and the Default
        /// tab.
        /// </summary>
        private void OnStart()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            // Without an asset, the busy state is cleared and the method returns before any panel
            // is bound or applyHolder is shown.
            if (assetPath == null)
            {
                IsBusy = false;
                statusBar.Push(statusBar.GetContextId("Asset"), "Asset not found");
                return;
            }

            assetViewport = viewport.GameApp.Game;
            ReadAssetModel();
            List<ExportProfileModel> exportProfiles = GetExportProfiles();
            info = new Dictionary<ProfileModel, ProfileInfo>();

            if (!string.IsNullOrEmpty(weprojPath))
            {
                using (FileStream stream = File.OpenRead(weprojPath))
                {
                    projectModel = WaveEditorServices.SerializationService.Deserialize<ProjectModel>(stream);
                }

                if (projectModel != null)
                {
                    // The project's settings must contain a "Profiles" category of type
                    // ProfilesData.
                    var profilesData = projectModel.Settings.Categories["Profiles"] as ProfilesData;
                    foreach (ProfileModel profileModel in profilesData.Profiles)
                    {
                        var profileInfo = new ProfileInfo();
                        var page = new Gtk.VBox();
                        page.BorderWidth = 8;

                        var checkButton = new Gtk.CheckButton(string.Format("Override for {0} profile", profileModel.Name));
                        checkButton.Toggled -= CheckProfile_Toggled;
                        checkButton.Toggled += CheckProfile_Toggled;
                        profileInfo.Checkbox = checkButton;
                        page.PackStart(checkButton, false, false, 0);

                        var propertyPanel = new PropertyPanel();
                        propertyPanel.PropertyChanged -= OnPropertyChanged;
                        propertyPanel.PropertyChanged += OnPropertyChanged;
                        profileInfo.PropertyPanel = propertyPanel;

                        // A stored profile counts as this project profile's override when their
                        // names match.
                        ExportProfileModel exportProfile = exportProfiles.Find(p => p != null && p.Name == profileModel.Name);
                        // With no stored override, a new profile of the asset's type is made from
                        // a copy of the asset's first stored profile, then left unchecked with its
                        // panel disabled. Example: stored ["Default"] and project profiles
                        // "Android" and "Windows" give two unchecked copies of Default, named
                        // Android and Windows.
                        if (exportProfile == null)
                        {
                            exportProfile = CreateExportProfile(exportProfiles[0]);
                            exportProfile.Name = profileModel.Name;
                            checkButton.Active = false;
                            propertyPanel.Sensitive = false;
                        }
                        else
                        {
                            checkButton.Active = true;
                            propertyPanel.Sensitive = true;
                        }

                        profileInfo.ExportProfileModel = exportProfile;
                        propertyPanel.CurrentInstance = new SimpleObjectVM(exportProfile, null);
                        // Appended at the end, so index 0 still holds the asset's first stored
                        // profile, which the Default tab edits below.
                        exportProfiles.Add(exportProfile);
                        page.PackStart(propertyPanel);

                        var icon = new Gtk.Image(platformsIcons[profileModel.Platform]);
                        icon.TooltipText = profileModel.Name;
                        profileTabPanel.AppendPage(page, icon);
                        info.Add(profileModel, profileInfo);
                    }

                    profileTabPanel.ShowAll();
                }
            }

            // The asset panel edits the asset itself and the Default tab edits the first profile;
            // a panel with no properties is hidden. Refresh then runs the first export.
            if (exportProfiles.Count > 0)
            {
                profileTabPanel.ShowAll();
                assetPropertyPanel.CurrentInstance = new SimpleObjectVM(assetModel.Asset, null);
                assetPropertyPanel.PropertyChanged += OnPropertyChanged;
                assetPropertyPanel.Visible = assetPropertyPanel.NumProperties > 0;
                cubemapwidget1.PropertyChanged += OnPropertyChanged;
                profilePropertyPanel.CurrentInstance = new SimpleObjectVM(exportProfiles[0], null);
                profilePropertyPanel.PropertyChanged += OnPropertyChanged;
                profilePropertyPanel.Visible = profilePropertyPanel.NumProperties > 0;
                Refresh();
            }

            applyHolder.Visible = true;
        }

        private void OnPropertyChanged(object sender, PropertyChangedHandler e)
        {
            OnPropertyChanged(sender, e.Property);
        }

        /// <summary>
        /// Marks the window dirty and enables or disables the matching profile's panel;
        /// RefreshAssetModel later uses the checkbox state to decide whether the override is saved.
        /// </summary>
        private void CheckProfile_Toggled(object sender, EventArgs e)
        {
            var checkButton = sender as Gtk.CheckButton;
            IsDirty = true;
            foreach (ProfileInfo profileInfo in info.Values)
            {
                if (profileInfo.Checkbox == checkButton)
                {
                    profileInfo.PropertyPanel.Sensitive = checkButton.Active;
                    return;
                }
            }
        }

        /// <summary>
        /// Any edit marks the window dirty.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyVM e)
        {
            IsDirty = true;
            // A cube map's faces show both in its widget and in the asset's panel, each read once
            // from the asset, so the view that was not edited reads them again.
            if (sender == cubemapwidget1)
            {
                assetPropertyPanel.CurrentInstance = new SimpleObjectVM(assetModel.Asset, null);
            }
            else if (sender == assetPropertyPanel && assetModel.Asset is CubeMapModel)
            {
                cubemapwidget1.Init(assetViewport);
            }
        }

        /// <summary>
        /// Sets up the widgets and scene label for the asset's type and returns a new list of the
        /// asset's stored profiles. The branches are tested in order and the first match wins; any
        /// other asset type gets an empty list, so OnStart binds no panels and skips Refresh.
        /// </summary>
        private List<ExportProfileModel> GetExportProfiles()
        {
            var profiles = new List<ExportProfileModel>();
            if (assetModel.Asset != null)
            {
                AssetElement asset = assetModel.Asset;
                sceneLabel.Visible = true;

                if (asset is ModelAssetModel)
                {
                    var model = asset as ModelAssetModel;
                    viewport.GdkWindow.Cursor = RotateCursor;
                    var vertices = new List<int>();
                    var faces = new List<int>();
                    int meshCount = 0;
                    foreach (MeshModel mesh in model.Meshes)
                    {
                        vertices.Add(mesh.NumVertices);
                        faces.Add(mesh.NumFaces);
                        meshCount++;
                    }

                    // Example: meshes with 8 and 24 vertices and 12 and 36 faces give "Meshes: 2,
                    // Vertices: 8-24, Faces: 12-36".
                    sceneLabel.Text = string.Format("Meshes: {0}, Vertices: {1}, Faces: {2}", meshCount, string.Join("-", vertices), string.Join("-", faces));
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
                else if (asset is SoundModel)
                {
                    soundBar2.Visible = true;
                    soundBar2.Asset = asset as SoundModel;
                    soundBar2.Init(assetViewport);
                    var sound = asset as SoundModel;
                    sceneLabel.Text = string.Format("{0} bit, {1} Hz, {2} Channel(s), {3}", sound.Bits, sound.SampleRate, sound.Channels, sound.Duration);
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
                else if (asset is FontModel)
                {
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
                else if (asset is CubeMapModel)
                {
                    var cubeMap = asset as CubeMapModel;
                    cubemapwidget1.Visible = true;
                    cubemapwidget1.Asset = cubeMap;
                    // The cube map widget gets the asset's directory combined with its file name
                    // without the extension.
                    string directory = System.IO.Path.GetDirectoryName(assetPath);
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(assetPath);
                    cubemapwidget1.AssetPath = FileUtils.PathCombine(directory, fileName);
                    cubemapwidget1.Init(assetViewport);
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
                else if (asset is SpriteSheetModel)
                {
                    spriteList.Visible = true;
                    spriteList.Ascending = true;
                    // Opens the sprite list pane that HideBars collapsed.
                    hpaned1.Position = 200;
                    var spriteSheet = asset as SpriteSheetModel;
                    sceneLabel.Text = string.Format("{0}x{1} px", spriteSheet.Width, spriteSheet.Height);
                    spritesheetbar.Visible = true;
                    spritesheetbar.Asset = spriteSheet;
                    spritesheetbar.Init(assetViewport);
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
                else if (asset is TextureModel)
                {
                    var texture = asset as TextureModel;
                    sceneLabel.Text = string.Format("{0}x{1} px", texture.Width, texture.Height);
                    foreach (ExportProfileModel profile in asset.Profiles)
                    {
                        profiles.Add(profile);
                    }
                }
            }

            return profiles;
        }

        /// <summary>
        /// Makes an empty profile of the class matching the asset's type and copies the default
        /// profile's values into it; returns null for any other asset type or when there is no
        /// asset.
        /// </summary>
        private ExportProfileModel CreateExportProfile(ExportProfileModel defaultExportProfile)
        {
            ExportProfileModel profile = null;
            if (assetModel.Asset != null)
            {
                AssetElement asset = assetModel.Asset;
                if (asset is ModelAssetModel)
                {
                    profile = new ModelProfileModel();
                }
                else if (asset is SoundModel)
                {
                    profile = new SoundProfileModel();
                }
                else if (asset is FontModel)
                {
                    profile = new FontProfileModel();
                }
                else if (asset is CubeMapModel)
                {
                    profile = new CubeMapProfileModel();
                }
                else if (asset is SpriteSheetModel)
                {
                    profile = new SpriteSheetProfileModel();
                }
                else if (asset is TextureModel)
                {
                    profile = new TextureProfileModel();
                }

                if (profile != null)
                {
                    profile.CopyValues(defaultExportProfile);
                }
            }

            return profile;
        }

        /// <summary>
        /// Deserializes the asset file and records the path it came from; clears the model when
        /// there is no path.
        /// </summary>
        private void ReadAssetModel()
        {
            if (assetPath != null)
            {
                assetModel = WaveEditorServices.SerializationService.Deserialize<AssetModel>(assetPath);
                assetModel.Path = assetPath;
                return;
            }

            assetModel = null;
        }

        /// <summary>
        /// For each project profile, removes the first stored profile with the same name, then adds
        /// the edited one back only if its checkbox is checked. Unchecking a profile therefore
        /// deletes its override. Stored profiles that match no project profile, such as the Default
        /// one, are left alone.
        /// </summary>
        private void RefreshAssetModel()
        {
            List<ExportProfileModel> profiles = assetModel.Asset.Profiles;
            foreach (ProfileInfo profileInfo in info.Values)
            {
                ExportProfileModel existing = profiles.Find(p => p.Name == profileInfo.ExportProfileModel.Name);
                if (existing != null)
                {
                    profiles.Remove(existing);
                }

                if (profileInfo.Checkbox.Active)
                {
                    profiles.Add(profileInfo.ExportProfileModel);
                }
            }
        }

        private void OnRefreshAssetViewer(RefreshAssetViewerMessage obj)
        {
            Refresh();
        }

        /// <summary>
        /// Exports the asset into the temp directory and shows the result. Before the export, model
        /// clips are replaced by one full-length clip per source track, and sprite-sheet animations
        /// by a single animation over all frames. Both are put back afterwards, so the preview
        /// plays everything without changing what Save writes.
        /// </summary>
        private async void Refresh()
        {
            IsBusy = true;
            List<AnimationClipModel> backupAnims = null;
            Dictionary<string, SpriteSheetAnimation> anims2D = null;

            var modelAsset = assetModel.Asset as ModelAssetModel;
            if (modelAsset != null)
            {
                // The real clips are kept here and put back after ShowAsset.
                backupAnims = modelAsset.Clips;
                modelAsset.Clips = PrepareTempModel();
                if (modelAsset.HasAnimations && modelAsset.ExportAnimations)
                {
                    modelBar.Visible = true;
                    modelBar.Asset = modelAsset;
                }
                else
                {
                    modelBar.Visible = false;
                }
            }
            else if (assetModel.Asset is SpriteSheetModel)
            {
                // The sprite list refresh is awaited before the temporary animation is built.
                await spriteList.RefreshAsync(assetModel.Asset as SpriteSheetModel, assetPath);
                anims2D = PrepareTempSpriteAnimation();
            }

            // If ProjectService is null, the export is given a null intermediate directory.
            exportResult = await WaveEditorServices.ExportService.ExportModel(assetModel, OutputDirectory, Platform, null, false, null, WaveEditorServices.ProjectService?.IntermediateDirectory);
            WaveEditorServices.LogService.WriteDebug(GetType().Name, string.Format("Exported {0}", System.IO.Path.GetFileName(assetPath)));

            // Only a result that reports failure raises a prompt; a null result is passed to
            // ShowAsset without one.
            if (exportResult != null && !exportResult.Success)
            {
                WaveEditorServices.MessengerService.Send(new UserPromptMessage("Export Service", "Error while creating asset, please check the asset properties.", UserPromptMessage.MessageType.Error));
            }

            assetViewport.ShowAsset(exportResult);

            if (backupAnims != null)
            {
                modelAsset.Clips = backupAnims;
            }

            if (modelBar.Visible)
            {
                modelBar.Init(assetPropertyPanel);
            }

            if (assetModel.Asset is SpriteSheetModel)
            {
                var spriteSheet = assetModel.Asset as SpriteSheetModel;
                // Puts back the dictionary that PrepareTempSpriteAnimation saved.
                spriteSheet.Animations = anims2D;
                // The playback bar is enabled only when the sheet has at least one resource.
                bool isAnimated = spriteSheet.Resources != null && spriteSheet.Resources.Count > 0;
                Gtk.Application.Invoke((sender, e) =>
                {
                    sceneLabel.Text = string.Format("{0}x{1} px", spriteSheet.Width, spriteSheet.Height);
                    spritesheetbar.Sensitive = isAnimated;
                    assetPropertyPanel.CurrentInstance = new SimpleObjectVM(assetModel.Asset, null);
                    profilePropertyPanel.CurrentInstance = new SimpleObjectVM(assetModel.Asset.Profiles[0], null);
                });
            }

            // Clearing busy before dirty leaves Apply disabled until the next edit.
            IsBusy = false;
            IsDirty = false;
        }

        /// <summary>
        /// Builds one clip per source track covering its whole length. Example: a track "Walk"
        /// lasting 2 at 30 fps becomes clip "Walk" from 0 to 2 at 30 fps.
        /// </summary>
        private List<AnimationClipModel> PrepareTempModel()
        {
            var modelAsset = assetModel.Asset as ModelAssetModel;
            var clips = new List<AnimationClipModel>();
            foreach (AnimationTrackModel track in modelAsset.SourceAnimationTracks)
            {
                clips.Add(new AnimationClipModel
                {
                    StartTime = 0f,
                    EndTime = track.Duration,
                    Framerate = track.Framerate,
                    Name = track.Name,
                    SourceTrack = track.Name
                });
            }

            return clips;
        }

        /// <summary>
        /// Returns the sheet's original animations, possibly null. Only when both Animations and
        /// Resources are non-null is the dictionary replaced by a single "Viewer" entry; for
        /// example, 12 resources give frames 0 to 11 at 30 fps.
        /// </summary>
        private Dictionary<string, SpriteSheetAnimation> PrepareTempSpriteAnimation()
        {
            var spriteSheet = assetModel.Asset as SpriteSheetModel;
            Dictionary<string, SpriteSheetAnimation> originalAnimations = spriteSheet.Animations;
            if (spriteSheet.Animations != null && spriteSheet.Resources != null)
            {
                var animation = new SpriteSheetAnimation
                {
                    First = 0,
                    Length = spriteSheet.Resources.Count,
                    FramesPerSecond = 30
                };
                spriteSheet.Animations = new Dictionary<string, SpriteSheetAnimation>();
                spriteSheet.Animations.Add("Viewer", animation);
            }

            return originalAnimations;
        }

        /// <summary>
        /// RetVal true stops the window from closing; false lets it close after Exit has run.
        /// </summary>
        protected void OnDeleteEvent(object sender, Gtk.DeleteEventArgs a)
        {
            if (ShowCancelDialog())
            {
                Exit();
                a.RetVal = false;
                return;
            }

            a.RetVal = true;
        }

        /// <summary>
        /// Exceptions from deleting outputs are swallowed, so a missing or locked file does not
        /// stop the application from quitting.
        /// </summary>
        private void Exit()
        {
            viewport.Destroy();
            profilePropertyPanel.PropertyChanged -= OnPropertyChanged;

            if (exportResult != null)
            {
                foreach (AssetOutput output in exportResult.Outputs)
                {
                    try
                    {
                        File.Delete(output.Path);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            Gtk.Application.Quit();
        }

        /// <summary>
        /// Waits for the save to finish, then posts Exit to the main loop.
        /// </summary>
        protected async void OnOKClicked(object sender, EventArgs e)
        {
            await Save();
            Gtk.Application.Invoke((s, args) => Exit());
        }

        /// <summary>
        /// Does nothing when there is no asset. Errors from merging profiles or capturing the
        /// thumbnail are only logged, and the file is still rewritten. A null thumbnail keeps the
        /// previous one.
        /// </summary>
        private async Task Save()
        {
            if (assetPath == null)
            {
                return;
            }

            try
            {
                RefreshAssetModel();
                byte[] thumbnail = await assetViewport.GetThumbnail();
                if (thumbnail != null)
                {
                    assetModel.Thumbnail = thumbnail;
                }
            }
            catch (Exception)
            {
                WaveEditorServices.LogService.WriteWarning(GetType().ToString(), "Error creating asset thumbnail");
            }

            File.Delete(assetPath);
            WaveEditorServices.SerializationService.Serialize(assetPath, assetModel);
        }

        protected void OnCancelClicked(object sender, EventArgs e)
        {
            if (ShowCancelDialog())
            {
                Exit();
            }
        }

        /// <summary>
        /// Returns true only for Yes; closing the dialog any other way counts as No.
        /// </summary>
        private bool ShowCancelDialog()
        {
            string text = string.Format("Do you want to cancel and stop editing {0}? All your changes will be lost.", System.IO.Path.GetFileNameWithoutExtension(assetPath));
            var dialog = new Gtk.MessageDialog(this, Gtk.DialogFlags.DestroyWithParent, Gtk.MessageType.Warning, Gtk.ButtonsType.YesNo, text);
            dialog.Title = "Cancel?";
            var response = (Gtk.ResponseType)dialog.Run();
            dialog.Destroy();
            return response == Gtk.ResponseType.Yes;
        }

        /// <summary>
        /// Saves first and then exports again, so the preview matches what was written; Refresh
        /// also clears the dirty flag.
        /// </summary>
        protected async void OnApplyClicked(object sender, EventArgs e)
        {
            await Save();
            Refresh();
        }

        protected void OnOpenButtonClicked(object sender, EventArgs e)
        {
            if (exportResult != null)
            {
                // Opens the exported preview file with the system's default handler. It is named,
                // since Mono on Linux finds xdg-open for a URL but then gives up without running it.
                string url = string.Format("file://{0}", exportResult.AssetPath);
                System.Diagnostics.Process.Start("xdg-open", url);
            }
        }

        /// <summary>
        /// Takes the thumbnail sent by another component; Save replaces it if the viewport capture
        /// returns one.
        /// </summary>
        private void OnThumbnail(ThumbnailMessage obj)
        {
            assetModel.Thumbnail = obj.Data;
        }
    }
}
