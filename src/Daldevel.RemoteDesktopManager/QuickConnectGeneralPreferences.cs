/*
 * Defines the quick-connect page of the general preferences as a view and controller pair,
 * registered under their own Objective-C names. The view adds nothing beyond the handle and coder
 * constructors that AppKit needs to create it. The controller gives the base class its page name,
 * reuses the general-preferences icon and sets the localized quick-connect title before calling
 * base.Initialize.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("QuickConnectGeneralPreferencesView")]
	public class QuickConnectGeneralPreferencesView : BaseView
	{
		public QuickConnectGeneralPreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public QuickConnectGeneralPreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("QuickConnectGeneralPreferencesViewController")]
	public class QuickConnectGeneralPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public QuickConnectGeneralPreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public QuickConnectGeneralPreferencesViewController()
			: base("QuickConnectGeneralPreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		#endregion

		#region Properties

		/// <summary>
		/// Re-exposes View with its concrete type; a view of any other class makes this cast throw
		/// InvalidCastException.
		/// </summary>
		public new QuickConnectGeneralPreferencesView View => (QuickConnectGeneralPreferencesView)base.View;

		#endregion

		#region Initialization

		protected override void Initialize()
		{
			Title = UIResources.butQuickConnect;

			base.Initialize();
		}

		#endregion
	}
}
