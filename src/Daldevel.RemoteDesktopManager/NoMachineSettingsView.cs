/*
 * Registers this view with the Objective-C runtime as NoMachineSettingsView; it adds no behavior
 * of its own beyond BaseView.
 */
using System;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NoMachineSettingsView")]
	public class NoMachineSettingsView : BaseView
	{
		#region Constructors

		public NoMachineSettingsView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Runs when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public NoMachineSettingsView(NSCoder coder) : base(coder)
		{
		}

		#endregion
	}
}
