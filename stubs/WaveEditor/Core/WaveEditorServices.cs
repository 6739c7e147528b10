// Stand-in for the editor's service locator (WaveEditor.Core.WaveEditorServices) and the services
// the viewer calls: messenger, XML serialization, export, project and log. The export service
// stands in for the content pipeline, which is not rebuilt: it only copies the source file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using WaveEditor.Core.Services;
using WaveEditor.Core.Services.Interfaces;
using WaveEditor.Exporter.Utils;
using WaveEngine.Common;
using WaveEngine.Framework.Models.Assets;
using WaveEngine.Framework.Models.Profiles;
using WaveEngine.Framework.Models.Settings.Categories;

namespace WaveEditor.Core
{
    /// <summary>
    /// Every service starts set; a test may put a fresh one in place.
    /// </summary>
    public static class WaveEditorServices
    {
        static WaveEditorServices()
        {
            MessengerService = new MessengerService();
            SerializationService = new SerializationService();
            ExportService = new ExportService();
            ProjectService = new ProjectService();
            LogService = new LogService();
        }

        public static MessengerService MessengerService { get; set; }

        public static SerializationService SerializationService { get; set; }

        public static ExportService ExportService { get; set; }

        public static ProjectService ProjectService { get; set; }

        public static LogService LogService { get; set; }
    }
}

namespace WaveEditor.Core.Services
{
    /// <summary>
    /// Hands each message to the actions registered for its type, on the sender's thread. The
    /// stand-in keeps every recipient alive whatever keepTargetAlive says.
    /// </summary>
    public class MessengerService
    {
        private readonly List<KeyValuePair<Type, Action<IMessage>>> registrations = new List<KeyValuePair<Type, Action<IMessage>>>();

        public void Register<T>(object recipient, Action<T> action, bool keepTargetAlive) where T : IMessage
        {
            lock (this.registrations)
            {
                this.registrations.Add(new KeyValuePair<Type, Action<IMessage>>(typeof(T), message => action((T)message)));
            }
        }

        public void Send<T>(T message) where T : IMessage
        {
            List<Action<IMessage>> actions;
            // Copied first so an action may register others while the message is handed on.
            lock (this.registrations)
            {
                actions = this.registrations.Where(r => r.Key.IsInstanceOfType(message)).Select(r => r.Value).ToList();
            }

            foreach (Action<IMessage> action in actions)
            {
                action(message);
            }
        }
    }

    /// <summary>
    /// Reads and writes .winfo and .weproj files as XML through DataContractSerializer.
    /// </summary>
    public class SerializationService
    {
        /// <summary>
        /// The subclasses that stand where a file names only their base type.
        /// </summary>
        private static readonly Type[] KnownTypes =
        {
            typeof(ModelAssetModel), typeof(SoundModel), typeof(FontModel), typeof(CubeMapModel),
            typeof(SpriteSheetModel), typeof(TextureModel), typeof(ModelProfileModel),
            typeof(SoundProfileModel), typeof(FontProfileModel), typeof(CubeMapProfileModel),
            typeof(SpriteSheetProfileModel), typeof(TextureProfileModel), typeof(ProfilesData)
        };

        public T Deserialize<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return this.Deserialize<T>(stream);
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            return (T)new DataContractSerializer(typeof(T), KnownTypes).ReadObject(stream);
        }

        public void Serialize(string path, object value)
        {
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(value.GetType(), KnownTypes).WriteObject(writer, value);
            }
        }
    }

    /// <summary>
    /// Stands in for the content pipeline: the export is a copy of the asset's source file (the
    /// .winfo path less ".winfo") to "source name.wpk" in the output folder.
    /// </summary>
    public class ExportService
    {
        /// <summary>
        /// The platform, profile, force flag, progress and intermediate folder steer the real
        /// pipeline's build; the copy does not use them.
        /// </summary>
        public Task<ExportResult> ExportModel(AssetModel asset, string outputDirectory, PlatformType platform, ExportProfileModel profile, bool force, IProgress<string> progress, string intermediateDirectory)
        {
            return Task.Run(() =>
            {
                var result = new ExportResult { Outputs = new List<AssetOutput>() };
                string source = Path.ChangeExtension(asset.Path, null);
                if (File.Exists(source))
                {
                    result.AssetPath = Path.Combine(outputDirectory, Path.GetFileName(source) + ".wpk");
                    File.Copy(source, result.AssetPath, true);
                    result.Outputs.Add(new AssetOutput { Path = result.AssetPath });
                    result.Success = true;
                }

                return result;
            });
        }
    }

    public class ProjectService
    {
        /// <summary>
        /// Null while no project is loaded.
        /// </summary>
        public string IntermediateDirectory { get; set; }

        public event EventHandler OnProjectLoaded;
    }

    /// <summary>
    /// Writes the log to standard error.
    /// </summary>
    public class LogService
    {
        public void WriteDebug(string tag, string text)
        {
            Console.Error.WriteLine("[Debug] {0}: {1}", tag, text);
        }

        public void WriteWarning(string tag, string text)
        {
            Console.Error.WriteLine("[Warning] {0}: {1}", tag, text);
        }
    }
}

namespace WaveEditor.Exporter.Utils
{
    /// <summary>
    /// What an export built: AssetPath is the main file, Outputs every file written.
    /// </summary>
    public class ExportResult
    {
        public bool Success { get; set; }

        public string AssetPath { get; set; }

        public List<AssetOutput> Outputs { get; set; }
    }

    public class AssetOutput
    {
        public string Path { get; set; }
    }
}
