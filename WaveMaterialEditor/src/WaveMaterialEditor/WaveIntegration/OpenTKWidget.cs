/*
 * A GTK drawing area that hosts an OpenTK OpenGL context on an X11 window and drives a GameApp
 * from GLib timeouts. The first expose event schedules CreateGraphicsContext a single time. That
 * method picks an X visual, creates the context and makes it current, loads GL entry points,
 * builds the GameApp through OnInitialized, and then registers a repeating 16 ms Render timeout.
 * Render updates, draws and swaps buffers, while configure events resize both the context and the
 * game. Dispose makes the context current, stops the timer and tears down the game. A static
 * counter and flag shared by all instances track how long the shared context group lives.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Gdk;
using Gtk;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform;
using WaveEditor.Core;
using WaveEditor.GTKUtils;
using WaveMaterialEditor.Viewport;

namespace WaveMaterialEditor.WaveIntegration
{
    /// <summary>
    /// OpenTK is C# implementation of the OpenGL. 
    /// This widget takes care of initializing the OpenGL and integrating it with our editor.
    /// </summary>
    public abstract class OpenTKWidget : DrawingArea, IDisposable
    {
        #region MAC libraries
        /// <summary>
        /// Library names for the macOS P/Invoke declarations below; the runtime resolves them only
        /// when one of those methods is first called.
        /// </summary>
        private const string mac_libgdk_name = "libgdk-quartz-2.0.0.dylib";
        private const string mac_objc_name = "/usr/lib/libobjc.dylib";
        #endregion

        #region Linux libs
        /// <summary>
        /// Versioned Linux library names for the Xlib, GDK X11 and GLX imports.
        /// </summary>
        private const string linux_libx11_name = "libX11.so.6";
        private const string linux_libgdk_x11_name = "libgdk-x11-2.0.so.0";
        private const string linux_libgl_name = "libGL.so.1";
        #endregion

        #region GlX variables
        /// <summary>
        /// GLX attribute tokens that AttributeList feeds to glXChooseVisual; GLX_NONE ends the
        /// list.
        /// </summary>
        private const Int32 GLX_NONE = 0;
        private const Int32 GLX_USE_GL = 1;
        private const Int32 GLX_BUFFER_SIZE = 2;
        private const Int32 GLX_LEVEL = 3;
        private const Int32 GLX_RGBA = 4;
        private const Int32 GLX_DOUBLEBUFFER = 5;
        private const Int32 GLX_STEREO = 6;
        private const Int32 GLX_AUX_BUFFERS = 7;
        private const Int32 GLX_RED_SIZE = 8;
        private const Int32 GLX_GREEN_SIZE = 9;
        private const Int32 GLX_BLUE_SIZE = 10;
        private const Int32 GLX_ALPHA_SIZE = 11;
        private const Int32 GLX_DEPTH_SIZE = 12;
        private const Int32 GLX_STENCIL_SIZE = 13;
        private const Int32 GLX_ACCUM_RED_SIZE = 14;
        private const Int32 GLX_ACCUM_GREEN_SIZE = 15;
        private const Int32 GLX_ACCUM_BLUE_SIZE = 16;
        private const Int32 GLX_ACCUM_ALPHA_SIZE = 17;

        /// <summary>
        /// Returns a pointer to an Xlib-allocated XVisualInfo, or zero if no visual matches;
        /// CreateGraphicsContext releases it with XFree.
        /// </summary>
        [DllImport(OpenTKWidget.linux_libgl_name, EntryPoint = "glXChooseVisual")]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr glXChooseVisual(IntPtr display, Int32 screen, Int32[] attr);
        #endregion

        /// <summary>
        /// Stays null until OnInitialized runs inside CreateGraphicsContext, which is why
        /// OnConfigureEvent checks it before resizing.
        /// </summary>
        protected GameApp gameApp;

        /// <summary>
        /// Times the gap between frames; created in OnInitialized and first started by the first
        /// OnRenderFrame.
        /// </summary>
        protected Stopwatch stopwatch;

        /// <summary>
        /// Set on the first expose so that context creation is scheduled only once.
        /// </summary>
        private bool isInitialized;

        private bool isResized;

        /// <summary>
        /// Used to signal that the widget is currently beginning for rendering.
        /// </summary>
        private bool rendering;

        /// <summary>
        /// GLib source id of the repeating Render timeout; OnShuttingDown removes it so no frame
        /// runs after the game is disposed.
        /// </summary>
        protected uint timerId;

        private uint uniqueId = 1;

        /// <summary>
        /// Null until CreateGraphicsContext builds it; expose and configure handlers check this
        /// before using it.
        /// </summary>
        private IGraphicsContext graphicsContext;
        /// <summary>
        /// Counts live contexts while OpenTK context sharing is on: incremented in
        /// CreateGraphicsContext and decremented in Dispose, and the shutdown event fires when it
        /// reaches zero.
        /// </summary>
        private static int graphicsContextCount;

        private IntPtr windowHandler = IntPtr.Zero;
        private IntPtr nsView;
        /// <summary>
        /// Last allocation and visibility pushed to the native view, so UpdateNSView can skip calls
        /// when neither has changed.
        /// </summary>
        private Gdk.Rectangle lastRectangle;
        private Boolean lastVisible = true;
        /// <summary>
        /// X11 window description built in CreateGraphicsContext and passed to every MakeCurrent
        /// and Update on the context.
        /// </summary>
        private IWindowInfo windowInfo;

        /// <summary>
        /// Converts the widget allocation to back-buffer pixels, for example an 800x600 allocation
        /// at 2.0 gives a 1600x1200 GameApp; it starts at 1.0 and derived classes may change it.
        /// </summary>
        protected float scaleFactor;

        /// <summary>
        /// Makes only the first widget in a shared group load GL entry points and raise
        /// GraphicsContextInitialized; cleared when the last shared context is disposed so a later
        /// widget reloads them.
        /// </summary>
        private static bool sharedContextInitialized;

        /// <summary>
        /// Raised after the GameApp has been created and initialized, carrying that GameApp.
        /// </summary>
        public event EventHandler<GameApp> Initialized;

        #region Platform properties

        public IntPtr WindowsHandler
        {
            get
            {
                return windowHandler;
            }

            private set
            {
                windowHandler = value;
            }
        }

        public bool IsMinimized { get; set; }

        public bool IsDisposed { get; private set; }

        #endregion

        #region Graphics mode

        /// <summary>
        /// CreateGraphicsContext overwrites these mode properties from GraphicsMode.Default before
        /// it uses them.
        /// </summary>
        [Browsable(true)]
        public bool SingleBuffer { get; set; }

        public int ColorBPP { get; set; }

        public int AccumulatorBPP { get; set; }

        public int DepthBPP { get; set; }

        public int StencilBPP { get; set; }

        public int Samples { get; set; }

        public bool Stereo { get; set; }

        #endregion

        /// <summary>
        /// Turning off GTK double buffering lets OpenGL draw straight to the window instead of into
        /// a GTK backing pixmap.
        /// </summary>
        public OpenTKWidget()
        {
            this.isInitialized = false;
            this.DoubleBuffered = false;
            scaleFactor = 1.0f;
        }

        /// <summary>
        /// Calls Dispose(false), which releases nothing in this class.
        /// </summary>
        ~OpenTKWidget()
        {
            //  Finalizer calls Dispose(false)
            this.Dispose(false);
        }

        /// <summary>
        /// Suppresses finalization, runs the GL and game teardown in Dispose(true), then disposes
        /// the underlying GTK widget.
        /// </summary>
        public override void Dispose()
        {
            //  Take yourself off the Finalization queue
            System.GC.SuppressFinalize(this);
            this.Dispose(true);
            base.Dispose();
        }

        /// <summary>
        /// The context is made current first so that GameApp teardown in OnShuttingDown runs
        /// against this widget's context, and the context itself is disposed last.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                graphicsContext.MakeCurrent(windowInfo);
                OnShuttingDown();
                // The && means the counter changes only when sharing is on; with two widgets the
                // count goes from 2 to 1 with no event, and from 1 to 0 it raises the shutdown
                // event and resets the flag.
                if (GraphicsContext.ShareContexts && Interlocked.Decrement(ref graphicsContextCount) == 0)
                {
                    OnGraphicsContextShuttingDown();
                    sharedContextInitialized = false;
                }

                graphicsContext.Dispose();
            }
        }

        /// <summary>
        /// Derived classes implement this; OnShuttingDown unsubscribes it from
        /// ProjectService.OnProjectLoaded.
        /// </summary>
        protected abstract void OnProjectLoaded(object sender, EventArgs e);

        #region unmanaged
        /// <summary>
        /// Simple coordinate-structure.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential)]
        struct RectangleF
        {
            /// <summary>
            /// Four sequential floats passed by value to objc_msgSend as the setFrame: argument in
            /// UpdateNSView.
            /// </summary>
            public float X;

            public float Y;

            public float Width;

            public float Height;

            public RectangleF(float x, float y, float width, float height)
            {
                this.X = x;
                this.Y = y;
                this.Width = width;
                this.Height = height;
            }
        }

        /// <summary>
        /// GDK Quartz entry points for reaching the native window and view behind a GDK window on
        /// macOS.
        /// </summary>
        [DllImport(OpenTKWidget.mac_libgdk_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr gdk_quartz_window_get_nswindow(IntPtr gdkDisplay);

        [DllImport(OpenTKWidget.mac_libgdk_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr gdk_quartz_window_get_nsview(IntPtr gdkDisplay);

        [DllImport(OpenTKWidget.mac_libgdk_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool gdk_window_ensure_native(IntPtr handle);

        /// <summary>
        /// objc_msgSend is bound several times with different signatures so that each overload
        /// fixes the argument types for one kind of message; sel_registerName turns a selector name
        /// into the selector value these calls need.
        /// </summary>
        [DllImport(OpenTKWidget.mac_objc_name, EntryPoint = "objc_msgSend")]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr SendIntPtr(IntPtr receiver, IntPtr selector);

        [DllImport(OpenTKWidget.mac_objc_name, EntryPoint = "objc_msgSend")]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr SendIntPtr(IntPtr receiver, IntPtr selector, RectangleF rectangle1);

        [DllImport(OpenTKWidget.mac_objc_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr sel_registerName(string name);

        [DllImport(OpenTKWidget.mac_objc_name, EntryPoint = "objc_msgSend")]
        [SuppressUnmanagedCodeSecurity]
        static extern void SendVoid(IntPtr receiver, IntPtr selector, IntPtr intPtr1);

        [DllImport(OpenTKWidget.mac_objc_name, EntryPoint = "objc_msgSend")]
        [SuppressUnmanagedCodeSecurity]
        static extern void SendVoid(IntPtr receiver, IntPtr selector, bool bool1);

        [DllImport(OpenTKWidget.mac_objc_name, EntryPoint = "objc_msgSend")]
        [SuppressUnmanagedCodeSecurity]
        static extern void SendVoid(IntPtr receiver, IntPtr selector, RectangleF rectangle1);

        #region Linux libraries
        /// <summary>
        /// Called only through XGetVisualInfo, which converts the mask enum into a pointer-sized
        /// value for the C long parameter.
        /// </summary>
        [DllImport("libX11", EntryPoint = "XGetVisualInfo")]
        static extern IntPtr XGetVisualInfoInternal(IntPtr display, IntPtr vinfo_mask, ref XVisualInfo template, out int nitems);

        /// <summary>
        /// Frees memory allocated by Xlib, such as the visual info returned by glXChooseVisual or
        /// XGetVisualInfo.
        /// </summary>
        [DllImport(OpenTKWidget.linux_libx11_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern void XFree(IntPtr handle);

        /// <summary>
        /// Returns the X11 window id behind a GDK window, used for both the widget window and the
        /// root window.
        /// </summary>
        [DllImport(OpenTKWidget.linux_libgdk_x11_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr gdk_x11_drawable_get_xid(IntPtr gdkDisplay);

        /// <summary>
        /// Returns the Xlib Display pointer behind a GDK display.
        /// </summary>
        [DllImport(OpenTKWidget.linux_libgdk_x11_name)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr gdk_x11_display_get_xdisplay(IntPtr gdkDisplay);

        /// <summary>
        /// Mirrors the X11 visual class constants.
        /// </summary>
        public enum XVisualClass
        {
            StaticGray = 0,
            GrayScale = 1,
            StaticColor = 2,
            PseudoColor = 3,
            TrueColor = 4,
            DirectColor = 5,
        }

        /// <summary>
        /// Sequential layout mirroring Xlib's XVisualInfo; when matching by id, only VisualID is
        /// filled in the template.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XVisualInfo
        {
            public IntPtr Visual;
            public IntPtr VisualID;
            public int Screen;
            public int Depth;
            public XVisualClass Class;
            public long RedMask;
            public long GreenMask;
            public long BlueMask;
            public int ColormapSize;
            public int BitsPerRgb;

            public override string ToString()
            {
                return string.Format("id ({0}), screen ({1}), depth ({2}), class ({3})", VisualID, Screen, Depth, Class);
            }
        }

        /// <summary>
        /// Bits that choose which template fields XGetVisualInfo compares; CreateGraphicsContext
        /// passes ID alone so only VisualID must match.
        /// </summary>
        [Flags]
        internal enum XVisualInfoMask
        {
            No = 0x0,
            ID = 0x1,
            Screen = 0x2,
            Depth = 0x4,
            Class = 0x8,
            Red = 0x10,
            Green = 0x20,
            Blue = 0x40,
            ColormapSize = 0x80,
            BitsPerRGB = 0x100,
            All = 0x1FF,
        }
        #endregion
        #endregion

        #region Events

        // Occurs when the GraphicsContext is initialized.
        public static event EventHandler GraphicsContextInitialized;
        // Occurs before the GraphicsContext is destroyed.
        public static event EventHandler GraphicsContextShuttingDown;

        /// <summary>
        /// Both static events are raised with a null sender; the initialized event fires once per
        /// shared group, or once per context when sharing is off.
        /// </summary>
        static void OnGraphicsContextInitialized()
        {
            if (GraphicsContextInitialized != null)
            {
                GraphicsContextInitialized(null, EventArgs.Empty);
            }
        }

        static void OnGraphicsContextShuttingDown()
        {
            if (GraphicsContextShuttingDown != null)
            {
                GraphicsContextShuttingDown(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Truncating casts set the GameApp size, for example 801 times 1.5 gives 1201. The
        /// stopwatch is created but not started, so the first frame sees a zero delta.
        /// CreateGraphicsContext passes null for the Game argument.
        /// </summary>
        protected virtual void OnInitialized(object sender, Game e)
        {
            this.gameApp = new GameApp((int)(this.Allocation.Width * this.scaleFactor), (int)(this.Allocation.Height * this.scaleFactor));
            this.gameApp.Initialize();
            this.stopwatch = new Stopwatch();

            if (this.Initialized != null)
            {
                this.Initialized(this, gameApp);
            }
        }

        /// <summary>
        /// The rendering flag skips reentrant calls. The stopwatch is read and restarted before
        /// Update, so each delta covers the whole period since the previous frame began, about 16
        /// ms at the Render timeout rate.
        /// </summary>
        protected virtual void OnRenderFrame()
        {
            if (!this.rendering)
            {
                this.rendering = true;
                this.stopwatch.Stop();

                TimeSpan delta = this.stopwatch.Elapsed;
                this.stopwatch.Reset();
                this.stopwatch.Start();

                this.gameApp.Update(delta);
                this.gameApp.Draw(delta);

                this.rendering = false;
            }
        }

        /// <summary>
        /// Removes the render timeout first so Render cannot run against the GameApp once it is
        /// disposed, then deactivates the game before disposing it.
        /// </summary>
        protected virtual void OnShuttingDown()
        {
            GLib.Source.Remove(this.timerId);
            WaveEditorServices.ProjectService.OnProjectLoaded -= this.OnProjectLoaded;

            this.gameApp.OnDeactivate();
            this.gameApp.Dispose();
        }

        #endregion

        #region Draw Event

        /// <summary>
        /// Context creation needs a realized GdkWindow, which exists by the first expose, so it is
        /// scheduled 10 ms later. CreateGraphicsContext returns false, so that timeout runs only
        /// once, and later exposes just make the context current.
        /// </summary>
        protected override bool OnExposeEvent(EventExpose eventExpose)
        {
            if (!this.isInitialized)
            {
                // This is the first time OnExposeEvent is called, so 
                // this.Window is ready and can be used to initialize some
                // stuff that needs a valid this.Windows.
                GLib.Timeout.Add(10, this.CreateGraphicsContext);
                this.isInitialized = true;
            }
            else if (this.graphicsContext != null)
            {
                this.graphicsContext.MakeCurrent(windowInfo);
            }

            // Display.Sync then flushes pending X requests and waits for the server to process
            // them.
            bool result = base.OnExposeEvent(eventExpose);

            // Show result!
            eventExpose.Window.Display.Sync();

            return result;
        }
        #endregion

        #region Game methods

        public bool CreateGraphicsContext()
        {
            GraphicsMode mode = GraphicsMode.Default;
            SingleBuffer = mode.Buffers == 1;
            ColorBPP = mode.ColorFormat.BitsPerPixel;
            AccumulatorBPP = mode.AccumulatorFormat.BitsPerPixel;
            DepthBPP = mode.Depth;
            StencilBPP = mode.Stencil;
            Samples = mode.Samples;
            Stereo = mode.Stereo;

            // When the default mode reports no color bits, the code falls back to 32-bit color
            // and, only in that case, to 16-bit depth if depth is also zero.
            if (this.ColorBPP == 0)
            {
                this.ColorBPP = 32;
                if (this.DepthBPP == 0)
                {
                    this.DepthBPP = 16;
                }
            }

            ColorFormat color = new ColorFormat(this.ColorBPP);
            ColorFormat accum = new ColorFormat(this.AccumulatorBPP);

            // Two buffers for double buffering, or one when SingleBuffer is set.
            int buffers = 2;
            if (this.SingleBuffer)
            {
                buffers--;
            }

            mode = new GraphicsMode(color, this.DepthBPP, this.StencilBPP, this.Samples, accum, buffers, this.Stereo);

            // Gather the X11-specific window data
            IntPtr display = gdk_x11_display_get_xdisplay(this.Display.Handle);
            int screen = this.Screen.Number;
            IntPtr handle = gdk_x11_drawable_get_xid(this.GdkWindow.Handle);
            IntPtr rootWindow = gdk_x11_drawable_get_xid(this.RootWindow.Handle);

            // Create a visual that meets our specifications
            IntPtr visual;
            // When OpenTK has already resolved a visual id, that id alone selects the visual;
            // otherwise glXChooseVisual picks one from AttributeList.
            if (mode.Index.HasValue)
            {
                // Use id to choose a matching visual
                var vis = new XVisualInfo { VisualID = mode.Index.Value };
                int dummy;
                visual = XGetVisualInfo(display, XVisualInfoMask.ID, ref vis, out dummy);
            }
            else
            {
                // Use GraphicsMode to choose a matching visual
                visual = this.GetVisualInfo(display);
            }

            // Create the WindowInfo with the visual and free the associated data.
            windowInfo = Utilities.CreateX11WindowInfo(display, screen, handle, rootWindow, visual);
            // The Xlib visual data is released right after windowInfo is built from it.
            XFree(visual);

            this.graphicsContext = new GraphicsContext(mode, windowInfo);

            // LoadAll below runs while this context is current.
            this.graphicsContext.MakeCurrent(windowInfo);

            #region Initialize shared context

            // Every context increments the counter to balance the decrement in Dispose, but only
            // the first in a shared group loads entry points; without sharing, every context loads
            // its own.
            if (GraphicsContext.ShareContexts)
            {
                Interlocked.Increment(ref graphicsContextCount);

                if (!sharedContextInitialized)
                {
                    sharedContextInitialized = true;
                    ((IGraphicsContextInternal)this.graphicsContext).LoadAll();
                    OnGraphicsContextInitialized();
                }
            }
            else
            {
                ((IGraphicsContextInternal)this.graphicsContext).LoadAll();
                OnGraphicsContextInitialized();
            }

            #endregion

            // The GameApp is built only after the context is current and loaded.
            this.OnInitialized(this, null);

            // Register a timeout to render our app
            this.timerId = GLib.Timeout.Add(16, this.Render);

            // Returning false removes the one-shot 10 ms timeout added in OnExposeEvent.
            return false;
        }

        /// <summary>
        /// Called when the render-timeout is called.
        /// </summary>
        /// <returns>false to remove the callback.</returns>
        public virtual bool Render()
        {
            // Runs update and draw, then presents the frame by swapping buffers; it always returns
            // true, so GLib keeps the timer until OnShuttingDown removes it.
            this.OnRenderFrame();

            this.graphicsContext.SwapBuffers();

            return true;
        }

        #endregion

        /// <summary>
        /// Called when the rendering-region is resized.
        /// </summary>
        /// <param name="evnt">arguments.</param>
        protected override bool OnConfigureEvent(EventConfigure evnt)
        {
            // Lets the context adapt to the new window size, but only once it exists.
            Boolean result = base.OnConfigureEvent(evnt);
            if (this.graphicsContext != null)
            {
                this.graphicsContext.Update(windowInfo);
            }

            // Skips resizing before the GameApp exists and for degenerate sizes during layout,
            // such as 1x600; otherwise it scales the size the same way as OnInitialized.
            if (this.gameApp != null && evnt.Width > 1 && evnt.Height > 1)
            {
                this.gameApp.ResizeScreen((int)(evnt.Width * this.scaleFactor), (int)(evnt.Height * this.scaleFactor));
            }

            return result;
        }

        /// <summary>
        /// Returns false when there is no native view or when both visibility and allocation are
        /// unchanged; otherwise it pushes the new state to the view, updates the context and
        /// returns true.
        /// </summary>
        private Boolean UpdateNSView()
        {
            if (this.nsView == IntPtr.Zero)
            {
                return false;
            }

            var visible = this.IsDrawable;
            var rectangle = this.Allocation;
            if (this.lastVisible == visible && rectangle == this.lastRectangle)
            {
                return false;
            }

            this.lastRectangle = rectangle;
            this.lastVisible = visible;

            // The view is hidden whenever the widget is not drawable.
            SendVoid(this.nsView, sel_registerName("setHidden:"), !visible);
            SendVoid(this.nsView, sel_registerName("setFrame:"), new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));

            if (this.graphicsContext != null)
            {
                this.graphicsContext.Update(windowInfo);
            }

            return true;
        }

        /// <summary>
        /// Casts the mask through int to IntPtr so the flags fit the native pointer-sized
        /// parameter.
        /// </summary>
        private static IntPtr XGetVisualInfo(IntPtr display, XVisualInfoMask vinfo_mask, ref XVisualInfo template, out int nitems)
        {
            return XGetVisualInfoInternal(display, (IntPtr)(int)vinfo_mask, ref template, out nitems);
        }

        /// <summary>
        /// Both catches rethrow the same exception type with a clearer message and keep the
        /// original as the inner exception.
        /// </summary>
        private IntPtr GetVisualInfo(IntPtr display)
        {
            try
            {
                int[] attributes = this.AttributeList.ToArray();
                return glXChooseVisual(display, this.Screen.Number, attributes);
            }
            catch (DllNotFoundException e)
            {
                throw new DllNotFoundException("OpenGL dll not found!", e);
            }
            catch (EntryPointNotFoundException e)
            {
                throw new EntryPointNotFoundException("Glx entry point not found!", e);
            }
        }

        /// <summary>
        /// Builds a zero-terminated GLX attribute list. RGBA, DOUBLEBUFFER and STEREO are bare
        /// tokens, while every size is a token followed by its value. Color and accumulator bits
        /// are split evenly over four channels, so 32-bit color gives 8 bits each. The largest list
        /// has 3 bare tokens, 9 pairs and the terminator, 22 entries, which fits the initial
        /// capacity of 24.
        /// </summary>
        private System.Collections.Generic.List<Int32> AttributeList
        {
            get
            {
                System.Collections.Generic.List<Int32> attributeList =
                    new System.Collections.Generic.List<Int32>(24);

                attributeList.Add(GLX_RGBA);

                if (!this.SingleBuffer)
                {
                    attributeList.Add(GLX_DOUBLEBUFFER);
                }

                if (this.Stereo)
                {
                    attributeList.Add(GLX_STEREO);
                }

                attributeList.Add(GLX_RED_SIZE);
                attributeList.Add(this.ColorBPP / 4);

                attributeList.Add(GLX_GREEN_SIZE);
                attributeList.Add(this.ColorBPP / 4);

                attributeList.Add(GLX_BLUE_SIZE);
                attributeList.Add(this.ColorBPP / 4);

                attributeList.Add(GLX_ALPHA_SIZE);
                attributeList.Add(this.ColorBPP / 4);

                attributeList.Add(GLX_DEPTH_SIZE);
                attributeList.Add(this.DepthBPP);

                attributeList.Add(GLX_STENCIL_SIZE);
                attributeList.Add(this.StencilBPP);

                attributeList.Add(GLX_ACCUM_RED_SIZE);
                attributeList.Add(this.AccumulatorBPP / 4);

                attributeList.Add(GLX_ACCUM_GREEN_SIZE);
                attributeList.Add(this.AccumulatorBPP / 4);

                attributeList.Add(GLX_ACCUM_BLUE_SIZE);
                attributeList.Add(this.AccumulatorBPP / 4);

                attributeList.Add(GLX_ACCUM_ALPHA_SIZE);
                attributeList.Add(this.AccumulatorBPP / 4);

                // The attribute list has to be zero terminated
                attributeList.Add(GLX_NONE);

                return attributeList;
            }
        }
    }
}
