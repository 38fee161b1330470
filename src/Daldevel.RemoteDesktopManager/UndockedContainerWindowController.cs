using System;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("UndockedContainerWindowController")]
	public class UndockedContainerWindowController : NSWindowController, IFormMac
	{
		public UndockedContainerWindowController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public UndockedContainerWindowController(NSCoder coder)
			: base(coder)
		{
		}

		/// <summary>
		/// A window sized for a view of <paramref name="viewSize"/>.
		/// </summary>
		public UndockedContainerWindowController(CGSize viewSize)
			: base(new NSWindow(new CGRect(CGPoint.Empty, viewSize), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false))
		{
		}

		private SplitableTabContainerViewController splitableTabContainer;

		/// <summary>
		/// The tab area of the window.
		/// </summary>
		public SplitableTabContainerViewController SplitableTabContainer
		{
			get { return splitableTabContainer ?? (splitableTabContainer = new SplitableTabContainerViewController(this)); }
		}

		/// <summary>
		/// The window fills the screen.
		/// </summary>
		public bool FullScreen
		{
			get { return Window != null && (Window.StyleMask & NSWindowStyle.FullScreenWindow) != 0; }
		}

		/// <summary>
		/// The tabs opened in this window.
		/// </summary>
		public IForm[] MdiChildren
		{
			get { return EmbeddedViewManager.Children.Where(c => c.UndockedWindow == this).Cast<IForm>().ToArray(); }
		}

		public NSWindowController ToForm()
		{
			return this;
		}
	}
}
