/*
 * Registers this view with the Objective-C runtime as ShortcutUserInterfacePreferencesView, a
 * plain BaseView subclass with no behavior of its own.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ShortcutUserInterfacePreferencesView")]
	public class ShortcutUserInterfacePreferencesView : BaseView
	{
		#region Constructors

		public ShortcutUserInterfacePreferencesView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Runs when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public ShortcutUserInterfacePreferencesView(NSCoder coder) : base(coder)
		{
		}

		#endregion
	}
}
