// ThumbnailInfo: a picture of a session's screen (a bitmap at the size asked for) and the view it was taken from.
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
