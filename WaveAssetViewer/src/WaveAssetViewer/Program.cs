using OpenTK;

namespace WaveAssetViewer
{
    public class MainClass
    {
        /// <summary>
        /// Arguments are a project path and an asset path, or none to choose the asset.
        /// </summary>
        public static void Main(string[] args)
        {
            // Without the native backend OpenTK 1.1 takes SDL2, and creating the GL context on the
            // GTK window then fails with "The specified window isn't an OpenGL window".
            Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferNative });
            Gtk.Application.Init();
            new MainWindow(args);
            Gtk.Application.Run();
        }
    }
}
