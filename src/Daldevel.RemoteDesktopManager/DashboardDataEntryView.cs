/*
 * Adds no behavior to RDMBaseView, only the constructors that native object creation needs.
 */
using System;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashboardDataEntryView : RDMBaseView
	{
		public DashboardDataEntryView(IntPtr handle) : base(handle)
		{ }

		/// <summary>
		/// Runs when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public DashboardDataEntryView(NSCoder coder) : base(coder) { }
	}
}
