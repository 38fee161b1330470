/*
 * Defines the tree-view page of the user-interface preferences as a view class and a view
 * controller. The view only provides the handle and coder constructors that AppKit calls when it
 * creates an instance by its registered name. The controller hands its page name to the base
 * class, shows the computer icon and sets a localized title, with no handlers or bindings of its
 * own.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TreeViewUserInterfacePreferencesView")]
	public class TreeViewUserInterfacePreferencesView : BaseView
	{
		public TreeViewUserInterfacePreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TreeViewUserInterfacePreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("TreeViewUserInterfacePreferencesViewController")]
	public class TreeViewUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public TreeViewUserInterfacePreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public TreeViewUserInterfacePreferencesViewController()
			: base("TreeViewUserInterfacePreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);

		#endregion

		#region Properties

		/// <summary>
		/// Typed access to the page view; the cast throws InvalidCastException if the view was
		/// created as a different class.
		/// </summary>
		public new TreeViewUserInterfacePreferencesView View => (TreeViewUserInterfacePreferencesView)base.View;

		#endregion

		#region Override

		protected override void Initialize()
		{
			Title = UIResources.butTreeView;

			base.Initialize();
		}

		#endregion
	}
}
