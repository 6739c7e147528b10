/*
 * Contract for viewports that show an export result, clear it, and supply thumbnail bytes
 * asynchronously.
 */
namespace WaveAssetViewer.Viewport.Manager
{
	using System.Threading.Tasks;
	using WaveEditor.Exporter.Utils;

	public interface IAssetViewport
	{
		void ShowAsset(ExportResult exportResult);

		void Clear();

		Task<byte[]> GetThumbnail();
	}
}
