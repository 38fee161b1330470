using System;
using AppKit;
using Foundation;

namespace Client.Controls
{
	[Register("RDMToolbarButton")]
	public class RDMToolbarButton : NSButton
	{
		private RDMToolbarButtonImageTemplate _imageTemplate;

		public RDMToolbarButton()
		{
			Bordered = false;
		}

		public RDMToolbarButton(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMToolbarButton(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The template image shown; setting it sets the button's image.</summary>
		public RDMToolbarButtonImageTemplate ImageTemplate
		{
			get { return _imageTemplate; }
			set
			{
				_imageTemplate = value;
				Image = GetTemplateImage(value);
			}
		}

		private static NSImage GetTemplateImage(RDMToolbarButtonImageTemplate template)
		{
			switch (template)
			{
				case RDMToolbarButtonImageTemplate.Refresh:
					return NSImage.ImageNamed(NSImageName.RefreshTemplate);
				case RDMToolbarButtonImageTemplate.Search:
					return NSImage.ImageNamed("NSTouchBarSearchTemplate");
				default:
					return null;
			}
		}
	}
}
