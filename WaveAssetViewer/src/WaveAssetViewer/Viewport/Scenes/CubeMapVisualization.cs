/*
 * Bit flags choosing how a cube map is previewed: sphere, skybox, or both combined.
 */
using System;

namespace WaveAssetViewer.Viewport.Scenes
{
	[Flags]
	public enum CubeMapVisualization
	{
		Sphere		= 1 << 0,
		Skybox		= 1 << 1
	}
}
