// Extensions: conversions of the platform's objects that the services and managers share.
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Services
{
	public static class Extensions
	{
		/// <summary>
		/// The image encoded as TIFF data (what the bitmap readers take); null for no image.
		/// </summary>
		public static NSData ToNSData(this NSImage image)
		{
			return image == null ? null : image.AsTiff();
		}
	}
}
