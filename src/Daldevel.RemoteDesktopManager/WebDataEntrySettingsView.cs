/*
 * Declares a macOS view registered with the Objective-C runtime as "WebDataEntrySettingsView".
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;


namespace Daldevel.RemoteDesktopManager
{
	[Register ("WebDataEntrySettingsView")]
	public class WebDataEntrySettingsView : BaseView
	{
		// Constructors first then other...
		
		public WebDataEntrySettingsView (IntPtr handle) : 
			base (handle)
		{
		}
		
		/// <summary>
		/// The initWithCoder: export lets the runtime build this view when it is unarchived from a
		/// nib.
		/// </summary>
		[Export ("initWithCoder:")]
		public WebDataEntrySettingsView (NSCoder coder) : 
			base (coder)
		{
		}
		
		void DisposeChildren()
		{
		}
	}
}
