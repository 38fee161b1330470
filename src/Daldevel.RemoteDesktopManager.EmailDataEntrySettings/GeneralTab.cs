/*
 * Pairs the general settings tab's view with its controller, both registered with the Objective-C
 * runtime. Constructing the controller from a descriptor loads the GeneralTabView nib from the
 * main bundle, and the nib creates the view.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.EmailDataEntrySettings
{
	[Register("GeneralTabView")]
	public class GeneralTabView : BaseView
	{
		public GeneralTabView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GeneralTabView(NSCoder coder) : base(coder)
		{ }
	}

	[Register("GeneralTabViewController")]
	public class GeneralTabViewController : BaseSettingsViewController
	{
		public GeneralTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GeneralTabViewController(NSCoder coder) : base(coder)
		{ }

		public GeneralTabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "GeneralTabView", NSBundle.MainBundle)
		{
		}

		/// <summary>
		/// Hides the base View with a typed accessor. The cast throws if the loaded root view is
		/// not a GeneralTabView.
		/// </summary>
		new public GeneralTabView View
		{
			get
			{
				return (GeneralTabView)base.View;
			}  
		}

	}
}
