/*
 * Hosts the file transfer connection editor and swaps a child settings controller into a box
 * according to the connection model's SubMode. AwakeFromNib clears passive mode for new
 * connections, observes SubMode and shows the child for the current value; each later change
 * arrives through ObserveValue and goes through OnSubModeChanged. Children are created on first
 * use, kept in a dictionary keyed by sub mode and reused afterwards, with their edit mode and
 * connection model bound to this controller. OK validation checks the host, forces the
 * DaldevelFileTransfer application outside the FTP sub mode, and then defers to the current child.
 */
#region Using Directives

using AppKit;
using Client;
using Client.Scaffolds;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Collections.Generic;
using ObjCRuntime;

#endregion

namespace Daldevel.RemoteDesktopManager
{
	[Register("FtpConnectionSettingsViewController")]
	[EditorForTypeDescriptor(typeof(FtpConnectionTypeDescriptor))]
	[EditorForTypeDescriptor(typeof(NativeFtpConnectionTypeDescriptor))]
	public partial class FtpConnectionSettingsViewController : BaseSettingsViewController
	{	
		#region  Manage default constructors

		/// <summary>
		/// Cache of child controllers by sub mode value, so switching back to a mode reuses the
		/// same controller and its view instead of building a new one.
		/// </summary>
		private readonly Dictionary<int, NSViewController> _controllers = new Dictionary<int, NSViewController>();

		public FtpConnectionSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FtpConnectionSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public FtpConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, nameof(FtpConnectionSettingsViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		#region Properties

		[Outlet]
		NSBox boxSettings { get; set; }

		#endregion

		void ReleaseDesignerOutlets()
		{
			if (boxSettings != null)
			{
				boxSettings.Dispose();
				boxSettings = null;
			}
		}

		[Export("availableSubModes")]
		public NSArray AvailableSubModes
		{
			get
			{
				if (ConnectionTypeDescriptor != null)
				{
					// Exposed to bindings as availableSubModes; with no descriptor it yields an
					// empty array.
					return NSArray.FromStrings(ConnectionTypeDescriptor.GetSubModes());
				}

				return new NSArray();
			}
		}

		/// <summary>
		/// The child controller currently shown in boxSettings; OnBeforeOKClick and UpdateSize read
		/// it.
		/// </summary>
		NSViewController _ftpConnectionSettings;

		public new FtpConnectionSettingsView View => (FtpConnectionSettingsView)base.View;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Passive mode is cleared only for new connections, so existing entries keep their
			// saved value.
			if(IsNew)
			{
				ConnectionModel.FTP.PassiveMode = false;
			}

			ConnectionModel.AddObserver(this, "SubMode", NSKeyValueObservingOptions.New, IntPtr.Zero);

			// Shows the child for the current sub mode right away, because the observer registered
			// above reports only later changes.
			OnSubModeChanged(ConnectionModel.SubMode);
		}

		protected override void Dispose(bool disposing)
		{
			ConnectionModel.RemoveObserver(this, "SubMode", IntPtr.Zero);
			base.Dispose(disposing);
		}

		public override void ObserveValue(NSString keyPath, NSObject observedObject, NSDictionary change, IntPtr context)
		{
			if (observedObject == ConnectionModel)
			{
				if (new NSString("SubMode") == keyPath)
				{
					// A change whose new value is not an NSNumber is ignored, and the base class
					// does not see it either.
					var newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as NSNumber;

					if (newValue == null)
					{
						return;
					}

					var subMode = newValue.Int32Value;

					OnSubModeChanged(subMode);

					return;
				}
			}

			base.ObserveValue(keyPath, observedObject, change, context);
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			if (string.IsNullOrEmpty(ConnectionModel.FTP.Host))
            {
				Kernel.UIService.ShowValidationMessage(MsgResources.TheHostIsRequired);
                return false;
            }

			// Outside the FTP sub mode the application is forced to DaldevelFileTransfer before
			// the child is asked to validate.
			if ((ConnectionTypeFileTransferSubMode)ConnectionModel.SubMode != ConnectionTypeFileTransferSubMode.FTP)
			{
				ConnectionModel.FTP.Application = FtpApplication.DaldevelFileTransfer;
			}

			var subView = _ftpConnectionSettings as BaseSettingsViewController;
			// With no child, or a child that is not a BaseSettingsViewController, validation
			// passes at this point.
			return subView == null || subView.OnBeforeOKClick();
		}

		void UpdateSize()
        {
			var currentView = _ftpConnectionSettings as BaseSettingsViewController;
			if (currentView == null)
				return;

			// Grows the child's preferred size by a fixed margin: a 400 by 300 child gives 420 by
			// 346 for this view.
			View.PreferredSize = new CGSize(currentView.View.PreferredSize.Width + 20, currentView.View.PreferredSize.Height + 46);
        }

		void OnSubModeChanged(int subMode)
		{
			// A cached child is shown again without repeating the application adjustment or the
			// bindings below.
			if (_controllers.ContainsKey(subMode))
			{
				_ftpConnectionSettings = _controllers[subMode];

				boxSettings.ContentView = _ftpConnectionSettings.View;
				UpdateSize();

				return;      
			}

			NSViewController controller = null;
			switch ((ConnectionTypeFileTransferSubMode) subMode)
			{
				case ConnectionTypeFileTransferSubMode.FTP:
                    controller = new FtpApplicationConnectionSettingsViewController(ConnectionTypeDescriptor);
                    // Entering FTP mode switches the DaldevelFileTransfer and Builtin applications
                    // to FileZilla; this runs only when the controller is first built, since later
                    // visits hit the cache.
                    if (ConnectionModel.FTP.Application == FtpApplication.DaldevelFileTransfer || ConnectionModel.FTP.Application == FtpApplication.Builtin)
					{
						ConnectionModel.FTP.Application = FtpApplication.Filezilla;
					}
					break;

				default:
					// Any other sub mode gets a placeholder controller.
					controller = new FeatureNotSupportedViewController();
					break;
			}

			if (controller == null)
				return;

            var baseSettingsViewController = controller as BaseSettingsViewController;
            if (baseSettingsViewController != null)
            {
                // Copies the current values and then binds them, so the child starts with this
                // controller's state and follows later changes to ConnectionEditMode and
                // ConnectionModel.
                baseSettingsViewController.ConnectionEditMode = this.ConnectionEditMode;
                baseSettingsViewController.IsNew = IsNew;
                baseSettingsViewController.Bind(new NSString("ConnectionEditMode"), this, "ConnectionEditMode", ObjectHelper.NSDictionaryEmpty);
                baseSettingsViewController.Bind(new NSString("ConnectionModel"), this, "ConnectionModel", ObjectHelper.NSDictionaryEmpty);
            }
				
			// Dictionary.Add throws on a duplicate key; the cache check at the top ensures that
			// each sub mode reaches this line only once.
			_controllers.Add(subMode, controller);
			_ftpConnectionSettings = controller;

			boxSettings.ContentView = _ftpConnectionSettings.View;

			UpdateSize();
		}
	}
}
