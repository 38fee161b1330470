// A link to a web page in a view (buy a subscription, more information): a label that the nib sets up with its text and address.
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
	}
}
