using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Client
{
	public class DefaultSettingsEntryModel : NSObject
	{
		private string hasDefaultString = string.Empty;
		private NSImage image;

		public DefaultSettingsEntryModel(IConnectionTypeDescriptor descriptor)
		{
			Descriptor = descriptor;
		}

		public IConnectionTypeDescriptor Descriptor { get; private set; }

		public string TypeID => Descriptor.TypeID;

		[Export("Name")]
		public string Name => Descriptor.Name;

		[Export("Image")]
		public NSImage Image
		{
			get { return image; }
			set
			{
				WillChangeValue("Image");
				image = value;
				DidChangeValue("Image");
			}
		}

		/// <summary>Empty when the type has a default template, else the text that says there is none.</summary>
		[Export("HasDefaultString")]
		public string HasDefaultString
		{
			get { return hasDefaultString; }
			set
			{
				WillChangeValue("HasDefaultString");
				hasDefaultString = value;
				DidChangeValue("HasDefaultString");
			}
		}
	}
}
