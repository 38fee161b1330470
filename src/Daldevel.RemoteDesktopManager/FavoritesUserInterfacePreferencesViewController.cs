/*
 * Defines a preferences page controller that takes its title from a localized resource string,
 * uses the system computer image as its icon, and exposes its base view typed as the favorites
 * view.
 */
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FavoritesUserInterfacePreferencesViewController")]
	public class FavoritesUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		[Export("initWithCoder:")]
		public FavoritesUserInterfacePreferencesViewController(NSCoder coder) : base(coder)
		{
		}

		public FavoritesUserInterfacePreferencesViewController() : base(Constants.FavoritesUserInterfacePreferencesViewControllerIdentifier)
		{
		}

		public override NSImage Icon
		{
			get
			{
				return NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);
			}
		}

		public new FavoritesUserInterfacePreferencesView View
		{
			get
			{
				// The cast throws InvalidCastException if the loaded view is of another class.
				return (FavoritesUserInterfacePreferencesView)base.View;
			}
		}

   
		protected override void Initialize()
		{
			Title = UIResources.lblFavorites;
			base.Initialize();
		}
   
    }
}
