using AppKit;
using CoreGraphics;

namespace Client
{
	public partial class BaseWindowController
	{
		/// <summary>The title bar and borders: the window's frame less its content view.</summary>
		public virtual CGSize WindowDecorationSize
		{
			get
			{
				var window = Window;
				if (window == null || window.ContentView == null)
				{
					return CGSize.Empty;
				}
				var frame = window.Frame.Size;
				var content = window.ContentView.Frame.Size;
				return new CGSize(frame.Width - content.Width, frame.Height - content.Height);
			}
		}

		/// <summary>The bars the window shows above its sessions (tab bar, tool bar); none in a plain window.</summary>
		public virtual CGSize WindowChromeSize
		{
			get { return CGSize.Empty; }
		}
	}
}
