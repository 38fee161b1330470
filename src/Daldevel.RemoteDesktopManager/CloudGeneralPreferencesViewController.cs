/*
 * Defines the cloud preferences page, which loads its view from the nib named in the base
 * constructor and shows it under a cloud title with the system "general" preferences icon.
 */
using Client;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("CloudGeneralPreferencesViewController")]
    public class CloudGeneralPreferencesViewController : BasePreferencesViewController
    {
		[Export("initWithCoder:")]
		public CloudGeneralPreferencesViewController(NSCoder coder) : base(coder) { }

		public CloudGeneralPreferencesViewController () : base ("CloudGeneralPreferencesViewController")
		{
		}

		public new CloudGeneralPreferencesView View => (CloudGeneralPreferencesView)base.View;

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		/// <summary>
		/// The title is assigned before base initialization runs, so that initialization already
		/// sees it.
		/// </summary>
		protected override void Initialize()
		{
			this.Title = UIResources.butCloud;
			base.Initialize();
		}        
    }
}
