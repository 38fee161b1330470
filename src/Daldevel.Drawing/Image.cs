// Stands in for the maker's cross-platform image: an IImage over an NSImage, converting to and from NSImage.
using AppKit;

namespace Daldevel.Drawing
{
    public class Image : Daldevel.Graphics.Image
    {
        public Image(NSImage nativeImage) : base(nativeImage)
        {
            this.ImageName = nativeImage?.Name;
        }

        public static implicit operator NSImage(Image image)
        {
            return image?.NativeImage;
        }

        public static implicit operator Image(NSImage image)
        {
            return image == null ? null : new Image(image);
        }
    }
}
