/*
 * Supplies macOS image objects behind the shared image interfaces. Two service factories create an
 * Image or a BitmapWrapper, and both classes expose their NSImage through NativeImage. Image can
 * also stand for an image known only by name, which is looked up on each read when it holds no
 * NSImage. BitmapWrapper loads pixels from a file, from a stream, or as a resized drawing of
 * another wrapper. Copy duplicates the held NSImage and keeps the name, and Dispose releases only
 * the NSImage a wrapper holds.
 */
using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Services;
using Core.Graphics;

namespace Daldevel.Graphics
{
    public class ImageFactory : IImageFactory, IService
    {
        public ImageFactory()
        {
        }

        public string ServiceName => nameof(ImageFactory);

        /// <summary>
        /// Uses the internal constructor, so the result holds no NSImage and its NativeImage
        /// depends on ImageName being set afterwards.
        /// </summary>
        public IImage Create() => new Image();
    }

    public class BitmapWrapperFactory : IBitmapWrapperFactory, IService
    {
        public BitmapWrapperFactory()
        {
        }

        public string ServiceName => nameof(BitmapWrapperFactory);

        public IBitmapWrapper Create(String path) => new BitmapWrapper(path);

        public IBitmapWrapper Create(Stream stream) => new BitmapWrapper(stream);

        public IBitmapWrapper Create(IBitmapWrapper original, Int32 width, Int32 height) => new BitmapWrapper(original, width, height);
    }

    public class Image : IImage, IDisposable, INativeImage
    {
        private readonly NSImage nativeNSImage;
        private string imageName;

        public Image(NSImage nativeImage)
        {
            nativeNSImage = nativeImage;
        }

        internal Image()
        {
        }

        private Image(NSImage nativeImage, String imageName)
        {
            this.nativeNSImage = nativeImage;
            this.imageName = imageName;
        }

        public String ImageName 
        {
            get
            {
                return this.imageName;
            }

            set
            {
                if (this.imageName != value)
                {
                    this.imageName = value;
                }
            }
        }

        public NSImage NativeImage
        {
            get
            {
                // With no held image, ImageName is resolved anew on every read and the result
                // isn't stored, so Dispose never releases a looked-up image.
                return this.nativeNSImage ?? NSImage.ImageNamed(this.imageName);
            }
        }

        public IImage Copy()
        {
            // When no NSImage is held, the copy carries only the name and so resolves to the same
            // named image.
            return new Image(this.nativeNSImage?.Copy() as NSImage, this.imageName);
        }

        public virtual void Dispose()
        {
            if (this.nativeNSImage != null)
            {
                this.nativeNSImage.Dispose();
            }
        }
    }

    public class BitmapWrapper : IBitmapWrapper, IImage, IDisposable, INativeImage
    {
        private readonly NSImage nativeImage;
        /// <summary>
        /// Starts as an empty string, whereas Image's name starts as null.
        /// </summary>
        private string imageName = String.Empty;

        public BitmapWrapper(String path)
        {
            // A missing file leaves nativeImage null, so Width and Height read 0 and NativeImage
            // returns null.
            if (File.Exists(path))
            {
                this.nativeImage = new NSImage();
                NSImage sourceImage = new NSImage(path);

                // Copies the decoded pixels into a bitmap representation on a fresh NSImage. That
                // image takes the source's point size, and the file name without extension as its
                // name.
                var imageRef = new NSBitmapImageRep(sourceImage.CGImage);
                this.nativeImage.AddRepresentation(imageRef);
                this.nativeImage.Size = sourceImage.Size;
                this.nativeImage.Name = Path.GetFileNameWithoutExtension(path);

                string retinaImagePath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)) + "@2x" + Path.GetExtension(path);

                if (File.Exists(retinaImagePath))
                {
                    var image = new NSImage(retinaImagePath);
                    var retinaImageRef = new NSBitmapImageRep(image.CGImage);

                    // Giving the second representation the same point size as the first makes it a
                    // denser variant of the same image rather than a larger image.
                    retinaImageRef.Size = imageRef.Size;
                    this.nativeImage.AddRepresentation(retinaImageRef);
                }
            }
        }

        public BitmapWrapper(Stream stream)
        {
            this.nativeImage = NSImage.FromStream(stream);
        }

        public BitmapWrapper(IBitmapWrapper original, Int32 width, Int32 height)
        {
            // Picks the original's representation best suited to the target rectangle, then draws
            // it scaled into a new image of exactly width by height points.
            var bestImageRef = original.ToNSImage().BestRepresentation(new CGRect(0, 0, width, height), null, null);

            this.nativeImage = new NSImage(new CGSize(width, height));
            // Drawing lands in the new image only between LockFocus and UnlockFocus, so these
            // three calls must keep this order.
            this.nativeImage.LockFocus();
            bestImageRef.DrawInRect(new CGRect(0, 0, width, height));
            this.nativeImage.UnlockFocus();
        }

        private BitmapWrapper(NSImage image, String name)
        {
            this.nativeImage = image;
            this.imageName = name;
        }

        public Int32 Height
        {
            get
            {
                // Size is in points and the cast truncates, so a height of 31.7 becomes 31.
                return (int)(this.nativeImage?.Size.Height ?? 0);
            }
        }

        public String ImageName
        {
            get
            {
                return this.imageName;
            }

            set
            {
                this.imageName = value;
            }
        }

        public NSImage NativeImage
        {
            get
            {
                return this.nativeImage;
            }
        }

        public Int32 Width
        {
            get
            {
                return (int)(this.nativeImage?.Size.Width ?? 0);
            }
        }

        public IImage Copy()
        {
            // A null image stays null in the copy, and the name passes through unchanged.
            return new BitmapWrapper(this.nativeImage?.Copy() as NSImage, this.imageName);
        }

        public virtual void Dispose()
        {
            if (this.nativeImage != null)
            {
                this.nativeImage.Dispose();
            }
        }
    }
}
