// Stand-in for the engine's asset models (the .winfo file): plain records that the serialization
// stand-in reads and writes as XML. Only the members the viewer calls are here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Models.Profiles;

namespace WaveEngine.Framework.Models.Assets
{
    /// <summary>
    /// One asset's settings file: the asset, its thumbnail, and where it was read from.
    /// </summary>
    public class AssetModel
    {
        public AssetElement Asset { get; set; }

        /// <summary>
        /// PNG bytes shown by the editor's asset browser.
        /// </summary>
        public byte[] Thumbnail { get; set; }

        /// <summary>
        /// The .winfo path; set by whoever reads the file, never saved in it.
        /// </summary>
        [IgnoreDataMember]
        public string Path { get; set; }
    }

    public class AssetElement
    {
        public List<ExportProfileModel> Profiles { get; set; }
    }

    public class ModelAssetModel : AssetElement
    {
        public List<MeshModel> Meshes { get; set; }

        public List<AnimationTrackModel> SourceAnimationTracks { get; set; }

        public List<AnimationClipModel> Clips { get; set; }

        public bool ExportAnimations { get; set; }

        public bool HasAnimations
        {
            get { return this.SourceAnimationTracks != null && this.SourceAnimationTracks.Any(); }
        }
    }

    public class MeshModel
    {
        public int NumVertices { get; set; }

        public int NumFaces { get; set; }
    }

    /// <summary>
    /// An animation as found in the model's source file; Duration is in seconds.
    /// </summary>
    public class AnimationTrackModel
    {
        public string Name { get; set; }

        public float Duration { get; set; }

        public float Framerate { get; set; }
    }

    /// <summary>
    /// A named part of a source track, from StartTime to EndTime in seconds.
    /// </summary>
    public class AnimationClipModel
    {
        public string Name { get; set; }

        public string SourceTrack { get; set; }

        public float StartTime { get; set; }

        public float EndTime { get; set; }

        public float Framerate { get; set; }
    }

    public class SoundModel : AssetElement
    {
        public int Bits { get; set; }

        public int SampleRate { get; set; }

        public int Channels { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public class FontModel : AssetElement
    {
    }

    /// <summary>
    /// The six face images, each a file relative to the asset's folder.
    /// </summary>
    public class CubeMapModel : AssetElement
    {
        public string PositiveX { get; set; }

        public string NegativeX { get; set; }

        public string PositiveY { get; set; }

        public string NegativeY { get; set; }

        public string PositiveZ { get; set; }

        public string NegativeZ { get; set; }
    }

    /// <summary>
    /// A sheet packed from the Resources images (files relative to the asset's folder).
    /// </summary>
    public class SpriteSheetModel : AssetElement
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public Dictionary<string, SpriteSheetAnimation> Animations { get; set; }

        public List<string> Resources { get; set; }
    }

    public class TextureModel : AssetElement
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
