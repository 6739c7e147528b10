// Stand-in for the engine's project model (the .weproj file) and its profile models: plain
// records that the serialization stand-in reads and writes as XML.
using System.Collections.Generic;
using System.Reflection;
using WaveEngine.Common;
using WaveEngine.Framework.Models.Profiles;
using WaveEngine.Framework.Models.Settings;

namespace WaveEngine.Framework.Models
{
    public class ProjectModel
    {
        public ProjectSettings Settings { get; set; }
    }
}

namespace WaveEngine.Framework.Models.Settings
{
    /// <summary>
    /// The project's settings by category name; MainWindow reads the "Profiles" category.
    /// </summary>
    public class ProjectSettings
    {
        public Dictionary<string, object> Categories { get; set; }
    }
}

namespace WaveEngine.Framework.Models.Settings.Categories
{
    public class ProfilesData
    {
        public List<ProfileModel> Profiles { get; set; }
    }
}

namespace WaveEngine.Framework.Models.Profiles
{
    /// <summary>
    /// A platform profile of the project, such as "Android" for PlatformType.Android.
    /// </summary>
    public class ProfileModel
    {
        public string Name { get; set; }

        public PlatformType Platform { get; set; }
    }

    /// <summary>
    /// An asset's export settings for one profile; the asset's first one is its default.
    /// </summary>
    public class ExportProfileModel
    {
        public string Name { get; set; }

        /// <summary>
        /// Copies every public read-write property that this profile shares with the other one,
        /// so a new override starts from the default profile's values.
        /// </summary>
        public void CopyValues(ExportProfileModel other)
        {
            foreach (PropertyInfo property in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.DeclaringType.IsInstanceOfType(other))
                {
                    property.SetValue(this, property.GetValue(other));
                }
            }
        }
    }

    public class ModelProfileModel : ExportProfileModel
    {
    }

    public class SoundProfileModel : ExportProfileModel
    {
    }

    public class FontProfileModel : ExportProfileModel
    {
    }

    public class CubeMapProfileModel : ExportProfileModel
    {
    }

    public class SpriteSheetProfileModel : ExportProfileModel
    {
    }

    public class TextureProfileModel : ExportProfileModel
    {
    }
}
