/*
 * Provides the settings editor for a software data entry: a nib-backed view class with no behavior
 * of its own, and a controller registered as the editor for the software connection type
 * descriptor. The controller offers a copy action for the entry's serials. It runs the base OK
 * validation only when the entry lists an installation-file-location connection type.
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
	[Register ("SoftwareDataEntrySettings")]
	public class SoftwareDataEntrySettings : BaseView
	{
		// Constructors first then other...
		
		public SoftwareDataEntrySettings (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public SoftwareDataEntrySettings (NSCoder coder) : 
			base (coder)
		{
		}
		
		void DisposeChildren()
		{
		}
	}
	
	[Register ("SoftwareDataEntrySettingsController")]
	[EditorForTypeDescriptor (typeof (DataEntrySoftwareConnectionTypeDescriptor))]
	public partial class SoftwareDataEntrySettingsController : BaseDataEntrySettingsViewController
	{
		// Constructors first then other...
		
		public SoftwareDataEntrySettingsController (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public SoftwareDataEntrySettingsController (NSCoder coder) : 
			base (coder)
		{
		}
		
		public SoftwareDataEntrySettingsController (IConnectionTypeDescriptor descriptor) : 
			base (descriptor, "SoftwareDataEntrySettingsView", NSBundle.MainBundle)
		{
		}
		
		/// <summary>
		/// Copies SoftwareSerials to the clipboard through ClipboardManager, passing true as the
		/// second argument.
		/// </summary>
		[Action ("butCopyClick:")]
		private void butCopyClick (NSObject sender)
		{
			bool bResult = ClipboardManager.Copy (ConnectionModel.DataEntry.SoftwareSerials, true);
		}
		
		void DisposeChildren()
		{
		}
		
		/// <summary>
		/// Typed view accessor; the cast assumes the nib's root view is a
		/// SoftwareDataEntrySettings.
		/// </summary>
		public new SoftwareDataEntrySettings View
		{
			get { return (SoftwareDataEntrySettings)base.View; }
		}
		
		public override bool OnBeforeOKClick()
		{
			// Looks for an InstallationFileLocation item among the entry's connection type infos.
			// When one is present, the base checks decide the result; when none is, OK succeeds
			// without running them.
			var bPassConnection = ConnectionModel.Connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(c => c.DataEntryConnectionType == DataEntryConnectionType.InstallationFileLocation);
			
			if (bPassConnection != null)
				return base.OnBeforeOKClick();

			return true;
		}
	}
}
