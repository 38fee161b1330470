/*
 * Derives from RDMBaseView without new behavior, supplying just the constructors native code
 * calls.
 */
using System;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashboardDocumentView : RDMBaseView
	{
		/// <summary>
		/// Used by the runtime to wrap an already existing native instance.
		/// </summary>
		public DashboardDocumentView(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public DashboardDocumentView(NSCoder coder) : base(coder) { }
	}
}
