/*
 * Groups an export profile with its enable checkbox and its property panel.
 */
using WaveEditor.GTKUtils.Widgets;

using WaveEngine.Framework.Models.Profiles;

namespace WaveAssetViewer
{
	public struct ProfileInfo
	{
		public Gtk.CheckButton Checkbox;

		public PropertyPanel PropertyPanel;

		public ExportProfileModel ExportProfileModel;
	}
}
