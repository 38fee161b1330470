/*
 * Preferences page controller that supplies the system computer icon and a localized shortcuts
 * title, and exposes its root view with the concrete ShortcutUserInterfacePreferencesView type.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ShortcutUserInterfacePreferencesViewController")]
	public class ShortcutUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public ShortcutUserInterfacePreferencesViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// The base receives only the class name, so renaming the class changes the string it gets.
		/// </summary>
		public ShortcutUserInterfacePreferencesViewController() : base(nameof(ShortcutUserInterfacePreferencesViewController))
		{
		}

		#endregion

		#region Properties

		public override NSImage Icon
		{
			get { return NSImage.ImageNamed(AppkitConstants.NSImageNameComputer); }
		}

		/// <summary>
		/// If the root view has another type, this cast throws InvalidCastException.
		/// </summary>
		public new ShortcutUserInterfacePreferencesView View => (ShortcutUserInterfacePreferencesView)base.View;

		#endregion

		#region Methods

		protected override void Initialize()
		{
			Title = UIResources.gbShortcuts;
			// The title is already set when the base initialization runs.
			base.Initialize();
		}

		#endregion
	}
}
