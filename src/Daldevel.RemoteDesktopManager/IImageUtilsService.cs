using System.Drawing.Imaging;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface IImageUtilsService : IService
	{
		IImage ResizeImage(IImage image, int width, int height);

		string ImageToBase64(IImage image, ImageFormat format);
	}
}
