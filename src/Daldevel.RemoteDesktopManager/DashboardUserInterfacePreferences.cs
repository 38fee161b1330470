/*
 * Defines the dashboard page of the user-interface preferences as a view class and a view
 * controller. The view class has no behaviour of its own; its Register name and its two
 * constructors let the Objective-C runtime create it from a handle or from an archived nib. The
 * controller passes its page name to the base class, supplies the computer icon and a localized
 * title, and exposes View with its concrete type.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DashboardUserInterfacePreferencesView")]
	public class DashboardUserInterfacePreferencesView : BaseView
	{
		public DashboardUserInterfacePreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DashboardUserInterfacePreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("DashboardUserInterfacePreferencesViewController")]
	public class DashboardUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public DashboardUserInterfacePreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		/// <summary>
		/// The string given to the base constructor is the only value that ties this controller to
		/// its page resources.
		/// </summary>
		public DashboardUserInterfacePreferencesViewController()
			: base("DashboardUserInterfacePreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);

		#endregion

		#region Properties

		/// <summary>
		/// Hides the base View with a cast, so it throws InvalidCastException if the loaded view is
		/// not a DashboardUserInterfacePreferencesView.
		/// </summary>
		public new DashboardUserInterfacePreferencesView View => (DashboardUserInterfacePreferencesView)base.View;

		#endregion

		#region Override

		protected override void Initialize()
		{
			Title = UIResources.butDashboard;

			base.Initialize();
		}

		#endregion
	}
}
