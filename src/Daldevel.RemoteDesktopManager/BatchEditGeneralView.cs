using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralView")]
	public class BatchEditGeneralView : Client.BaseView
	{
		public BatchEditGeneralView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralView(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The settings the batch edit gives all its entries, as its controller binds them to its view.</summary>
		[Export("connectionOverride")]
		public NSObject ConnectionOverride { get; set; }
	}
}
