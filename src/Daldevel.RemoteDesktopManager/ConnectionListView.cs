using System;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionListView")]
	public class ConnectionListView : BaseView
	{
		public ConnectionListView()
		{
		}

		public ConnectionListView(CGRect frame) : base(frame)
		{
		}

		public ConnectionListView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionListView(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// The nib's outline holds its outline column, before the columns its controller adds.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			foreach (var outline in Subviews.OfType<NSOutlineView>())
			{
				outline.AddColumn(new NSTableColumn());
			}
		}

		/// <summary>
		/// Redraws the list after its entries changed.
		/// </summary>
		public void Refresh()
		{
			NeedsDisplay = true;
		}
	}
}
