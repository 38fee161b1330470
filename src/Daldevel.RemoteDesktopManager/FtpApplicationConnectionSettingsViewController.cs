/*
 * Backs the FTP application settings panel: it ties the password view to the FTP part of the
 * connection model through Cocoa bindings, lets the user pick a host, and publishes a list of
 * saved FileZilla session names for the password view. AwakeFromNib wires the bindings, fills the
 * session list once and starts observing the model's Application key. ObserveValue then refills
 * the list on each change, and Dispose removes that observer. The list is read from a FileZilla
 * file under the user's name when FileZilla is the selected application, and is empty otherwise.
 */
#region Using Directives

using System;
using AppKit;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
#endregion

namespace Daldevel.RemoteDesktopManager
{
	[Register("FtpApplicationConnectionSettingsViewController")]
	public partial class FtpApplicationConnectionSettingsViewController : BaseSettingsViewController
	{
		#region  Manage default constructors

		public FtpApplicationConnectionSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FtpApplicationConnectionSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public FtpApplicationConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, nameof(FtpApplicationConnectionSettingsViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		#region Properties

		[Outlet]
		RDMPasswordView pvPassword { get; set; }

		#endregion

		#region Actions

		/// <summary>
		/// Asks the UI service for a host; a null result leaves the existing FTP host unchanged.
		/// </summary>
		[Action("butBrowseClick:")]
        void ButBrowseClick(NSObject sender)
        {
			var host = Kernel.UIService.SelectHost(null);
            if (host != null)
			{
                ConnectionModel.FTP.Host = host;
			}
        }

        #endregion

		void ReleaseDesignerOutlets()
		{
			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}
		}

        /// <summary>
        /// The setter wraps the assignment in WillChangeValue and DidChangeValue so that the
        /// password view's binding to its sessions key sees each new array.
        /// </summary>
        private NSArray _sessionsList;
        [Export("sessionsList")]
        public NSArray SessionsList
        {
			get => _sessionsList;
            set
            {
                WillChangeValue("SessionsList");
				_sessionsList = value;
                DidChangeValue("SessionsList");
            }
        }

		/// <summary>
		/// Recomputed on each read, so bindings get the current data source setting rather than a
		/// cached value.
		/// </summary>
		[Export("sharedPasswordEnabled")]
		public bool SharedPasswordEnabled => !Kernel.ConnectionService.DataSourceSettings.DisableSharedPassword;

		public new FtpApplicationConnectionSettingsView View => (FtpApplicationConnectionSettingsView)base.View;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			pvPassword.ShowOptionButton = true;
			pvPassword.ShowToggleButton = true;

			pvPassword.TextField.Bind(new NSString("value"), ConnectionModel.FTP, "Password", ObjectHelper.NSDictionaryEmpty);
			// Both pwEnabled and enabled2 follow the negation of Credentials, so these password
			// controls are enabled only while Credentials is false.
			pvPassword.Bind(new NSString("pwEnabled"), ConnectionModel.FTP, "Credentials", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			pvPassword.Bind(new NSString("enabled2"), ConnectionModel.FTP, "Credentials", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			pvPassword.Bind(new NSString("sessions"), this, "SessionsList", ObjectHelper.NSDictionaryEmpty);
			pvPassword.Bind(new NSString("DataSourceName"), ConnectionModel, "DataSourceName", ObjectHelper.NSDictionaryEmpty);
			
			// Fills SessionsList for the application selected at load, since the observer added
			// next reports only later changes.
			UpdateSharedPassword();

			ConnectionModel.FTP.AddObserver(this, "Application", NSKeyValueObservingOptions.New, IntPtr.Zero);
		}

		protected override void Dispose(bool disposing)
		{
			ConnectionModel.FTP.RemoveObserver(this, "Application", IntPtr.Zero);
			base.Dispose(disposing);
		}

		public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
		{
			if (control == ConnectionModel.FTP)
			{
				// Only Application changes on the FTP model are handled here; every other
				// notification goes to the base class.
				if (keyPath == "Application")
				{
					UpdateSharedPassword();
					return;
				}
			}

			base.ObserveValue(keyPath, control, change, context);
		}

		void SetSessionsList()
        {
			// Builds a path from the current user name; when File.Exists is false for it, loading
			// yields null, or there are no items, the method returns and SessionsList keeps its
			// previous value.
			var dirPath = "/FileZilla/" + Environment.UserName + "_FileZilla/";
            if (!System.IO.File.Exists(dirPath))
                return;

            var fzServer = SerializationManager.LoadObjectFromFile<FileZilla3>(dirPath, true);
            if (fzServer == null || ArrayUtils.IsNullOrEmpty(fzServer.Items))
                return;

			// Flattens every server of every item into one list of names; items whose Server array
			// is null or empty add nothing.
			var listSession = new NSMutableArray();
            foreach (var cur in fzServer.Items)
            {
                if (!ArrayUtils.IsNullOrEmpty(cur.Server))
                {
                    foreach (var server in cur.Server)
                    {
						listSession.Add(server.Name.ToNSString());
                    }
                }
            }
            SessionsList = listSession;
        }

		void UpdateSharedPassword()
		{
			// Casts the selected application value to FtpApplication; any choice other than
			// FileZilla resets the list to an empty array.
			var type = (FtpApplication)ConnectionModel.FTP.SelectedApplication.Value;

			if (type == FtpApplication.Filezilla)
			{
				SetSessionsList();
			}
			else
			{
				SessionsList = new NSArray();
			}
		}
	}
}
