/*
 * Declares a dashboard smart folder view that adds no behavior to its base view.
 */
using System;
using AppKit;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so archived interfaces can
    /// instantiate it.
    /// </summary>
    [Register("DashboardSmartFolderView")]
	public class DashboardSmartFolderView : RDMBaseView
	{
		public DashboardSmartFolderView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Called when the view is unarchived, for example when it is loaded from an interface
		/// file.
		/// </summary>
		public DashboardSmartFolderView(NSCoder coder) : base(coder)
		{
            
		}

     }
}
