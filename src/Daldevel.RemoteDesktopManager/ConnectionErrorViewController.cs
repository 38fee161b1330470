/*
 * Drives the connection error dialog, which shows a message, a details area that can be expanded,
 * and a Details toggle button that the hosting dialog displays. Each exported property wraps its
 * change in WillChangeValue/DidChangeValue so that nib bindings and observers see updates.
 * AwakeFromNib binds the host's cancel button title to ButGoOfflineTitle and chooses whether that
 * button is visible. ConnectionDataSource must be set before OfflineModeAvailable is assigned,
 * because that setter reads it to pick the button title.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionErrorViewController")]
	public partial class ConnectionErrorViewController : BaseViewController
	{
		/// <summary>
		/// Built in code rather than in the nib, and handed to the dialog host through
		/// AdditionalDialogControls.
		/// </summary>
		private readonly NSButton cacToggleDetails = new NSButton();

		public ConnectionErrorViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ConnectionErrorViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public ConnectionErrorViewController() : base("ConnectionErrorView", NSBundle.MainBundle)
		{
			Initialize();
		}

		[Outlet]
		private NSLayoutConstraint gbDetailsHeight { get; set; }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		[Outlet]
		private NSScrollView txtDetails { get; set; }

		/// <summary>
		/// Disposes each outlet and then clears its reference, so later code finds null rather than
		/// a disposed native object.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (gbDetailsHeight != null)
			{
				gbDetailsHeight.Dispose();
				gbDetailsHeight = null;
			}

			if (txtDetails != null)
			{
				txtDetails.Dispose();
				txtDetails = null;
			}

			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Title = UIResources.FrmConnectionError_WizardTitle;

			// Every step that uses the dialog host is skipped when no host is attached. Besides
			// the offline check, the cancel button is also hidden whenever the exception is a
			// UserSecurityConnectionException.
			if (DialogHost != null)
			{
				// The title follows ButGoOfflineTitle, so the OfflineModeAvailable setter can
				// rename the cancel button after it is bound.
				DialogHost.CancelButton.Bind("title".ToNSString(), this, "butGoOfflineTitle", ObjectHelper.NSDictionaryEmpty);
				//Only enable if going offline is possible else we are replacing cancel behavior
				DialogHost.CancelButton.Hidden = !Kernel.OfflineService.OfflineModeAvailable(ConnectionDataSource) || !OfflineModeAvailable ? true : Exception is UserSecurityConnectionException ? true : false;
			}

			// This self-assignment runs the setter once the outlets exist, so the height
			// constraint matches the stored flag (initially false, giving 0) and observers are
			// notified.
			detailsVisible = detailsVisible;
			cacToggleDetails.Title = UIResources.butDetails;
			cacToggleDetails.BezelStyle = NSBezelStyle.Rounded;
			cacToggleDetails.Bordered = true;
			cacToggleDetails.Font = NSFont.SystemFontOfSize((System.nfloat)13);
			cacToggleDetails.SetButtonType(NSButtonType.MomentaryPushIn);
			cacToggleDetails.Activated += ToggleButtonDetailsClick;
			// The negate transformer hides the button whenever CanShowDetails is false.
			cacToggleDetails.Bind("hidden".ToNSString(), this, "canShowDetails", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
		}
		private void ToggleButtonDetailsClick(Object sender, EventArgs e)
		{
			detailsVisible = !detailsVisible;
		}

		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				// A new list is built on each read; it always holds only the toggle button.
				return new List<NSControl> { cacToggleDetails };
			}
		}

		[Export("butGoOfflineTitle")]
		public string ButGoOfflineTitle
		{
			get
			{
				return this._butGoOfflineTitle;
			}
			set
			{
				WillChangeValue("butGoOfflineTitle");
				this._butGoOfflineTitle = value;
				DidChangeValue("butGoOfflineTitle");
			}
		}
		private string _butGoOfflineTitle = UIResources.butGoOffline;

		[Export("canShowDetails")]
		public bool CanShowDetails
		{
			get
			{
				return this._canShowDetails;
			}
			set
			{
				WillChangeValue("canShowDetails");
				this._canShowDetails = value;
				// Turning off CanShowDetails also collapses an open details area, so the area
				// cannot stay expanded while its toggle is hidden.
				if (!CanShowDetails)
					detailsVisible = false;
				DidChangeValue("canShowDetails");
			}
		}
		private bool _canShowDetails = true;

		public BaseConnectionDataSource ConnectionDataSource
		{
			set;
			get;
		}

		[Export("details")]
		public string Details
		{
			get
			{
				return this._details;
			}
			set
			{
				// detailsEditable is true only while the new text is being published and is false
				// the rest of the time.
				detailsEditable = true;
				WillChangeValue("details");
				this._details = value;
				DidChangeValue("details");
				detailsEditable = false;
			}
		}
		private string _details;

		public Exception Exception
		{
			get;
			set;
		}

		[Export("message")]
		public string Message
		{
			get
			{
				return this._message;
			}
			set
			{
				WillChangeValue("message");
				this._message = value;
				DidChangeValue("message");
			}
		}
		private string _message;

		[Export("offlineModeAvailable")]
		public bool OfflineModeAvailable
		{
			get
			{
				return this._offlineModeAvailable;
			}
			set
			{
				WillChangeValue("offlineModeAvailable");
				this._offlineModeAvailable = value;
				// The title depends on ConnectionDataSource.IsGoingOnline and not on the value
				// assigned: "stay offline" when going online, "go offline" otherwise. This throws
				// if ConnectionDataSource is still null.
				ButGoOfflineTitle = ConnectionDataSource.IsGoingOnline ? UIResources.butStayOffline : UIResources.butGoOffline;
				DidChangeValue("offlineModeAvailable");
			}
		}
		private bool _offlineModeAvailable = true;

		[Export("detailsEditable")]
		private bool detailsEditable
		{
			get
			{
				return this._detailsEditable;
			}
			set
			{
				WillChangeValue("detailsEditable");
				this._detailsEditable = value;
				DidChangeValue("detailsEditable");
			}
		}
		private bool _detailsEditable;

		[Export("detailsVisible")]
		private bool detailsVisible
		{
			get
			{
				return this._detailsVisible;
			}
			set
			{
				WillChangeValue("detailsVisible");
				this._detailsVisible = value;
				// The constraint is changed only when the controller is hosted in a dialog: 192
				// points when expanded, 0 when collapsed.
				if (DialogHost != null)
				{
					if (_detailsVisible)
					{
						gbDetailsHeight.Constant = 192;
					}
					else
					{
						gbDetailsHeight.Constant = 0;
					}
				}
				DidChangeValue("detailsVisible");
			}
		}
		private bool _detailsVisible;

		/// <summary>
		/// The cast throws if the loaded view is not a ConnectionErrorView.
		/// </summary>
		public new ConnectionErrorView View
		{
			get
			{
				return (ConnectionErrorView)base.View;
			}
		}
	}
}
