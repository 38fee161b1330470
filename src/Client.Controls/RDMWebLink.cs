using System;
using AppKit;
using Foundation;

namespace Client.Controls
{
	[Register("RDMWebLink")]
	public class RDMWebLink : NSTextField
	{
		public RDMWebLink()
		{
		}

		public RDMWebLink(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMWebLink(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The address the link opens.</summary>
		public string NavigateUrl { get; set; }

		/// <summary>The campaign the visit is counted for (added to the address as utm_campaign).</summary>
		public string Campaign { get; set; }

		public override void MouseDown(NSEvent theEvent)
		{
			if (string.IsNullOrEmpty(NavigateUrl))
			{
				return;
			}

			var address = NavigateUrl;
			if (!string.IsNullOrEmpty(Campaign))
			{
				address += (address.Contains("?") ? "&" : "?") + "utm_campaign=" + Uri.EscapeDataString(Campaign);
			}

			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(address));
		}
	}
}
