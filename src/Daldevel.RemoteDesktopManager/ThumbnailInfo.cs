using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	public class ThumbnailInfo
	{
		public ThumbnailInfo(object source, CGBitmapContext image)
		{
			Source = source;
			Image = image;
		}

		public object Source { get; private set; }

		public CGBitmapContext Image { get; private set; }
	}
}
