// Stand-in for the engine's application host: the engine is not rebuilt, so the game below only
// clears the viewport to a background colour where the engine would draw the asset.
using System;
using OpenTK.Graphics.OpenGL;

namespace WaveMaterialEditor.Viewport
{
    /// <summary>
    /// Runs the game in the viewport's GL context, at the viewport's size in pixels.
    /// </summary>
    public class GameApp
    {
        private int width;

        private int height;

        public GameApp(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Game Game { get; private set; }

        /// <summary>
        /// Runs with the GL context current, so the game may use GL from here on.
        /// </summary>
        public void Initialize()
        {
            this.Game = new Game();
            this.ResizeScreen(this.width, this.height);
        }

        public void Update(TimeSpan gameTime)
        {
            // The stand-in has no scene to advance.
        }

        public void Draw(TimeSpan gameTime)
        {
            this.Game.Draw(this.width, this.height);
        }

        public void ResizeScreen(int width, int height)
        {
            this.width = width;
            this.height = height;
            GL.Viewport(0, 0, width, height);
        }

        /// <summary>
        /// The viewport is going away, so nothing plays on.
        /// </summary>
        public void OnDeactivate()
        {
            this.Game.Stop();
        }

        public void Dispose()
        {
            // The stand-in holds no GL resources of its own.
        }
    }
}
