using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class VNCAdvancedTabViewController
	{
		/// <summary>The nib's compression and JPEG compression level fields, each enabled for the encodings that use it.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key, enabled) in new[] { (UIResources.lblCompressionLevel, "customCompressionLevel", "customCompressionLevelEnabled"), (UIResources.lblJpegCompressionLevel, "jPEGCompressionLevel", "jpegCompressionLevelEnabled") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				field.Bind("enabled", this, enabled, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
		}
	}
}
