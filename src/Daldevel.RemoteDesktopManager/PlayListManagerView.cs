/*
 * A view class registered with the Objective-C runtime as PlayListManagerView so that AppKit can
 * create it from the interface file. It adds nothing beyond BaseView and only provides the handle
 * and coder constructors that AppKit calls.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Array = System.Array;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Properties;
using Action = System.Action;
using Console = System.Console;
using Tuple = System.Tuple;
using Image = System.Drawing.Image;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PlayListManagerView")]
	public class PlayListManagerView : BaseView
	{
        public PlayListManagerView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// This constructor is the one used when the view is decoded from an archive.
		/// </summary>
		[Export ("initWithCoder:")]
        public PlayListManagerView(NSCoder coder) : base(coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
    }
}
