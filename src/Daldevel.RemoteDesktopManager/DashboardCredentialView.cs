/*
 * Credential dashboard view that only forwards its handle and coder constructors to RDMBaseView
 * and adds no outlets or behaviour.
 */
using System;
using AppKit;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DashboardCredentialView")]
	public class DashboardCredentialView : RDMBaseView
	{
		public DashboardCredentialView (IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public DashboardCredentialView (NSCoder coder) : base (coder)
		{
		}
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
