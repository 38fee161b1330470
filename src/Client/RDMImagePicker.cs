using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Core.Graphics;
using Foundation;

namespace Client
{
	[Register("RDMImagePicker")]
	public class RDMImagePicker : NSView
	{
		#region Fields

		private readonly Dictionary<string, Func<IImage[]>> _imageLists = new Dictionary<string, Func<IImage[]>>();
		private Func<IImage[]> _defaultImageList;
		private NSImage _image;

		#endregion

		#region Constructors

		public RDMImagePicker()
		{
		}

		public RDMImagePicker(CGRect frame)
			: base(frame)
		{
		}

		public RDMImagePicker(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMImagePicker(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		#region Properties

		/// <summary>The chosen image.</summary>
		[Export("image")]
		public NSImage Image
		{
			get { return _image; }
			set
			{
				WillChangeValue("image");
				WillChangeValue("value");
				WillChangeValue("images");
				WillChangeValue("imagePath");
				_image = value;
				DidChangeValue("imagePath");
				DidChangeValue("images");
				DidChangeValue("value");
				DidChangeValue("image");
			}
		}

		/// <summary>The binding name of the chosen image.</summary>
		[Export("images")]
		public NSImage Images
		{
			get { return Image; }
			set { Image = value; }
		}

		/// <summary>The binding name of the chosen image in the document editor.</summary>
		[Export("value")]
		public NSImage Value
		{
			get { return Image; }
			set { Image = value; }
		}

		/// <summary>The binding name of the chosen image in the entry editor.</summary>
		[Export("imagePath")]
		public NSImage ImagePath
		{
			get { return Image; }
			set { Image = value; }
		}

		#endregion

		#region Methods

		/// <summary>The images offered first (the entry type's default images, read when the list is opened).</summary>
		public void AddDefaultImageList(Func<IImage[]> getImages)
		{
			_defaultImageList = getImages;
		}

		/// <summary>Offers a named list of images (read when the list is opened).</summary>
		public void AddImageList(string name, Func<IImage[]> getImages)
		{
			_imageLists[name] = getImages;
		}

		#endregion
	}
}
