/*
 * Defines the preferences page for other session types as a registered view and controller pair.
 * Neither class adds controls or handlers; the view only forwards its constructors, and the
 * controller supplies its page name, the network icon and a localized title. Any settings on this
 * page must therefore come from whatever the base class loads for that page name.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OtherSessionTypePreferencesView")]
	public class OtherSessionTypePreferencesView : BaseView
	{
		public OtherSessionTypePreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OtherSessionTypePreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("OtherSessionTypePreferencesViewController")]
	public class OtherSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public OtherSessionTypePreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public OtherSessionTypePreferencesViewController()
			: base("OtherSessionTypePreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameNetwork);

		#endregion

		#region Properties

		/// <summary>
		/// Typed shortcut over base.View; it throws InvalidCastException if the view is not an
		/// OtherSessionTypePreferencesView.
		/// </summary>
		public new OtherSessionTypePreferencesView View => (OtherSessionTypePreferencesView)base.View;

		#endregion

		#region Initialization

		protected override void Initialize()
		{
			Title = UIResources.butOthers;

			base.Initialize();
		}

		#endregion
	}
}
