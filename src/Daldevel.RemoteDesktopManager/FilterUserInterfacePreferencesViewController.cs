/*
 * Supplies the search-field page of the preferences window. It has a view class that the nib
 * instantiates and a controller that loads that view by name. The controller shows the system
 * computer image as its icon and takes its title from the search-field resource.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Core;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FilterUserInterfacePreferencesView")]
	public class FilterUserInterfacePreferencesView : BaseView
	{
		public FilterUserInterfacePreferencesView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FilterUserInterfacePreferencesView(NSCoder coder) : base(coder)
		{
		}
	}

	[Register("FilterUserInterfacePreferencesViewController")]
    public class FilterUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		[Export("initWithCoder:")]
		public FilterUserInterfacePreferencesViewController(NSCoder coder) : base(coder) { }

		public FilterUserInterfacePreferencesViewController() : base("FilterUserInterfacePreferencesView") { }

		public override NSImage Icon { get { return NSImage.ImageNamed(AppkitConstants.NSImageNameComputer); } }

		/// <summary>
		/// The as cast yields null if the loaded view is of another class.
		/// </summary>
		public new FilterUserInterfacePreferencesView View { get { return base.View as FilterUserInterfacePreferencesView; } }

		protected override void Initialize()
		{
			// The title is in place before the base initialization runs.
			Title = UIResources.gbSearchField;
			base.Initialize();
		}
	}
}
