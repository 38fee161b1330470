/*
 * Defines the general page of the general preferences as a view and a controller that have no
 * controls or logic of their own. Register and the initWithCoder: constructors let AppKit create
 * both classes by their Objective-C names. The controller passes its page name to the base class,
 * shows the standard general-preferences icon and sets a localized title before base
 * initialization runs.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GeneralGeneralPreferencesView")]
	public class GeneralGeneralPreferencesView : BaseView
	{
		public GeneralGeneralPreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GeneralGeneralPreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("GeneralGeneralPreferencesViewController")]
	public class GeneralGeneralPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public GeneralGeneralPreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public GeneralGeneralPreferencesViewController()
			: base("GeneralGeneralPreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		#endregion

		#region Properties

		/// <summary>
		/// The cast succeeds only when the view created for this controller is a
		/// GeneralGeneralPreferencesView; any other type throws InvalidCastException.
		/// </summary>
		public new GeneralGeneralPreferencesView View => (GeneralGeneralPreferencesView)base.View;

		#endregion

		#region Initialization

		protected override void Initialize()
		{
			Title = UIResources.butGeneral;

			base.Initialize();
		}

		#endregion
	}
}
