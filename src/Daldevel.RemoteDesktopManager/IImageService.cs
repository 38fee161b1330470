using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IImageService : IService
	{
		ImageList SmallImageList { get; }
		IImage GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType);
		IImage GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType);
		IImage GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType);
		IImage GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType);
		IImage GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType);

		/// <summary>The icon of a web site (its favicon); the default image when it cannot be read within the timeout (ms).</summary>
		IImage GetFavicon(string website, IImage defaultImage, int timeout);
		IImage GetLargeImage(Connection connection);

		/// <summary>The index in SmallImageList of the image of the entry's type; -1 when its type has none.</summary>
		int GetImageIndex(Connection connection);
	}
}
