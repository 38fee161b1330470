using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DecoratorManager
	{
		private static readonly NavBarControlDecorator navBarControlDecorator = new NavBarControlDecorator();

		public static NavBarControlDecorator NavBarControlDecorator
		{
			get { return navBarControlDecorator; }
		}
	}

	public class NavBarControlDecorator
	{
		private readonly NavigationViewController navigationViewController = new NavigationViewController();

		public NavigationViewController NavigationViewController
		{
			get { return navigationViewController; }
		}
	}

	/// <summary>
	/// The navigation pane's views: one per data source view, the private vault among them when the data source supports one.
	/// </summary>
	public class NavigationViewController
	{
		private bool containsPrivateVault;

		public bool NavigationPaneHidden { get; set; }

		public bool ContainsPrivateVault()
		{
			return containsPrivateVault;
		}

		/// <summary>
		/// Rebuilds the views from the current data source: the private vault view is there only if it is supported.
		/// </summary>
		public void ReloadViews()
		{
			var privateConnectionService = PrivateConnectionService;
			containsPrivateVault = privateConnectionService != null && privateConnectionService.IsSupported;
		}
	}
}
