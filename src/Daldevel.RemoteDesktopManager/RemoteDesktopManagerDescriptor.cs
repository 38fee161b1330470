using AppKit;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
	{
		public override string ApplicationName
		{
			get { return "Remote Desktop Manager Free"; }
		}

		public override ApplicationType ApplicationType
		{
			get { return ApplicationType.RemoteDesktopManager; }
		}

		public override string ApplicationTag
		{
			get { return "RDMMacFree"; }
		}

		public override string DefaultExtension
		{
			get { return ".rdm"; }
		}

		public override IImage ApplicationLarge
		{
			get { return Image("LogoLarge_FREE"); }
		}

		public override IImage ApplicationSmall
		{
			get { return Image("LogoSmall_FREE"); }
		}

		public override string WebSiteHome
		{
			get { return "https://www.vendor.example/"; }
		}

		private static IImage Image(string name)
		{
			return new Daldevel.Graphics.Image(NSImage.ImageNamed(name) ?? new NSImage { Name = name }) { ImageName = name };
		}
	}
}
