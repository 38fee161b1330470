/*
 * Controller for the ScreenConnect session-type preferences pane: it gives the pane its title and
 * the system network icon, and exposes the loaded view with its concrete view type.
 */
using AppKit;
using Foundation;

using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ScreenConnectSessionTypePreferencesViewController")]
	public class ScreenConnectSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public ScreenConnectSessionTypePreferencesViewController (NSCoder coder) : base(coder)
		{
		}

		public ScreenConnectSessionTypePreferencesViewController() : base("ScreenConnectSessionTypePreferencesViewController")
		{

		}
		#endregion

		public override NSImage Icon
		{
			get { return NSImage.ImageNamed((string)AppkitConstants.NSImageNameNetwork);}
		}

		public ScreenConnectSessionTypePreferencesView View
		{
			// Hides the base View property; the cast throws InvalidCastException if the loaded
			// view is of any other type.
			get { return (ScreenConnectSessionTypePreferencesView)base.View; }
		}

		#region Methods

		protected override void Initialize()
		{
			// The title is assigned before base.Initialize runs, so base initialization finds it
			// already set.
			this.Title = Daldevel.RemoteDesktopManager.Properties.UIResources.butScreenConnect;

			base.Initialize();
		}

		#endregion
	}
}
