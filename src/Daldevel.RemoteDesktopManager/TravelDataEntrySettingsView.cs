/*
 * Defines a macOS view and controller for the travel data entry settings panel. The descriptor
 * constructor loads the "TravelDataEntrySettingsView" nib from the main bundle. Before OK is
 * accepted, the controller looks for a travel executable path entry on the current connection and
 * only defers to the base check when one exists.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TravelDataEntrySettingsView")]
	public class TravelDataEntrySettingsView : BaseView
	{
		// Constructors first then other...
		
		public TravelDataEntrySettingsView (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public TravelDataEntrySettingsView (NSCoder coder) : 
			base (coder)
		{
		}
	}

	[Register ("TravelDataEntrySettingsViewController")]
	public class TravelDataEntrySettingsViewController : BaseDataEntrySettingsViewController
	{
		public TravelDataEntrySettingsViewController (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public TravelDataEntrySettingsViewController (NSCoder coder) : 
			base (coder)
		{
		}
		
		public TravelDataEntrySettingsViewController (IConnectionTypeDescriptor descriptor) : 
			base (descriptor, "TravelDataEntrySettingsView", NSBundle.MainBundle)
		{
		}
		
		new public TravelDataEntrySettingsView View
		{
			// The cast throws InvalidCastException if the loaded nib's view is not a
			// TravelDataEntrySettingsView.
			get { return (TravelDataEntrySettingsView)base.View; }
		}

		public override bool OnBeforeOKClick()
		{
			// FirstOrDefault returns null when no entry has the PathToTravelExe type, including
			// when the list is empty.
			var connection = ConnectionModel.Connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(c => c.DataEntryConnectionType == DataEntryConnectionType.PathToTravelExe);
			if (connection == null)
			{
				// With no such entry, true is returned without running base.OnBeforeOKClick.
				return true;
			}

			return base.OnBeforeOKClick();
		}
	}
}
