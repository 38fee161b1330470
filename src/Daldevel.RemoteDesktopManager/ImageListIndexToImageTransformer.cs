using Core.Graphics;
using Daldevel;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class ImageListIndexToImageTransformer : NSValueTransformer
	{
		private readonly ImageList imageList;

		public ImageListIndexToImageTransformer(ImageList imageList)
		{
			this.imageList = imageList;
		}

		public override NSObject TransformedValue(NSObject value)
		{
			var number = value as NSNumber;
			if (number == null || imageList == null)
			{
				return null;
			}

			var image = imageList.Images[number.Int32Value];
			return image != null ? image.ToNSImage() : null;
		}
	}
}
