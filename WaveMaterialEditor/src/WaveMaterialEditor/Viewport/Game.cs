// Stand-in for the engine's game: the engine is not rebuilt, so where it would draw the shown
// asset this only clears the viewport to a background colour. It keeps what is shown and what
// plays, and reads the drawn frame back for thumbnails.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using WaveAssetViewer.Viewport.Commands;
using WaveAssetViewer.Viewport.Manager;
using WaveAssetViewer.Viewport.Messages;
using WaveEditor.Core;
using WaveEditor.Exporter.Utils;

namespace WaveMaterialEditor.Viewport
{
    public class Game : IAssetViewport
    {
        /// <summary>
        /// Guards what the window's export continuations touch from other threads.
        /// </summary>
        private readonly object sync = new object();

        private readonly List<TaskCompletionSource<byte[]>> thumbnailRequests = new List<TaskCompletionSource<byte[]>>();

        /// <summary>
        /// Set by ShowAsset, so the first frame drawn of a newly shown asset becomes its thumbnail.
        /// </summary>
        private bool thumbnailPending;

        public Game()
        {
            WaveEditorServices.MessengerService.Register<PlayCommand>(this, this.OnPlay, true);
            WaveEditorServices.MessengerService.Register<StopCommand>(this, this.OnStop, true);
        }

        /// <summary>
        /// The preview export shown, null when cleared.
        /// </summary>
        public ExportResult Asset { get; private set; }

        public bool IsPlaying { get; private set; }

        public bool Loop { get; private set; }

        /// <summary>
        /// The animation playing or last played; null for a sound.
        /// </summary>
        public string Animation { get; private set; }

        public void ShowAsset(ExportResult exportResult)
        {
            lock (this.sync)
            {
                this.Asset = exportResult;
                this.thumbnailPending = exportResult != null;
            }
        }

        public void Clear()
        {
            lock (this.sync)
            {
                this.Asset = null;
                this.thumbnailPending = false;
            }
        }

        /// <summary>
        /// Completes at the next frame drawn, with that frame as PNG bytes.
        /// </summary>
        public Task<byte[]> GetThumbnail()
        {
            var request = new TaskCompletionSource<byte[]>();
            lock (this.sync)
            {
                this.thumbnailRequests.Add(request);
            }

            return request.Task;
        }

        public void Stop()
        {
            this.IsPlaying = false;
        }

        internal void Draw(int width, int height)
        {
            GL.ClearColor(0.18f, 0.18f, 0.2f, 1f);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            List<TaskCompletionSource<byte[]>> requests;
            bool sendThumbnail;
            lock (this.sync)
            {
                requests = new List<TaskCompletionSource<byte[]>>(this.thumbnailRequests);
                this.thumbnailRequests.Clear();
                sendThumbnail = this.thumbnailPending;
                this.thumbnailPending = false;
            }

            if (requests.Count == 0 && !sendThumbnail)
            {
                return;
            }

            byte[] thumbnail = ReadFrame(width, height);
            if (sendThumbnail)
            {
                WaveEditorServices.MessengerService.Send(new ThumbnailMessage { Data = thumbnail });
            }

            // Completed outside the lock: the awaiting code goes on here, on the GTK thread.
            foreach (TaskCompletionSource<byte[]> request in requests)
            {
                request.SetResult(thumbnail);
            }
        }

        /// <summary>
        /// GL's rows run bottom-up, so they are copied into the pixbuf in reverse to stand upright.
        /// </summary>
        private static byte[] ReadFrame(int width, int height)
        {
            int stride = width * 4;
            var pixels = new byte[stride * height];
            GL.ReadPixels(0, 0, width, height, PixelFormat.Rgba, PixelType.UnsignedByte, pixels);
            using (var frame = new Gdk.Pixbuf(Gdk.Colorspace.Rgb, true, 8, width, height))
            {
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(pixels, (height - 1 - row) * stride, frame.Pixels + (row * frame.Rowstride), stride);
                }

                return frame.SaveToBuffer("png");
            }
        }

        private void OnPlay(PlayCommand command)
        {
            this.Loop = command.Loop;
            this.Animation = command.Animation;
            this.IsPlaying = true;
        }

        private void OnStop(StopCommand command)
        {
            this.Stop();
        }
    }
}
