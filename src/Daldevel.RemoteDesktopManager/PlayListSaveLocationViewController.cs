/*
 * Lets the user pick where a playlist is saved: Local, PrivateVault or Shared. Each of the three
 * buttons sets Location and then closes the dialog host, if there is one, so the caller reads
 * Location after the dialog ends. AwakeFromNib changes the host's buttons and the layout to suit
 * which choices are hidden.
 */
using System;
using Client;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListSaveLocationViewController")]
	public partial class PlayListSaveLocationViewController : BaseViewController
	{
		public PlayListSaveLocationViewController(IntPtr handle) : base(handle)
		{
		}

		public PlayListSaveLocationViewController(NSCoder coder) : base(coder)
		{
		}

		public PlayListSaveLocationViewController() : base("PlayListSaveLocationViewController", NSBundle.MainBundle)
		{
		}

		private NSButton _butPrivateVault;
		[Outlet]
		private NSButton butPrivateVault
		{
			get
			{ 
				return _butPrivateVault;
			}
			set
			{
				_butPrivateVault = value; 
			}
		}

		private NSButton _butShared;
		[Outlet]
		private NSButton butShared
		{
			get
			{ 
				return _butShared;
			}
			set
			{
				_butShared = value; 
			}
		}

		/// <summary>
		/// True when the private connection service reports no support, and readable from
		/// Objective-C under the key "hidePrivateVault".
		/// </summary>
		[Export("hidePrivateVault")]
		public bool HidePrivateVault
		{
			get
			{
				return !Kernel.PrivateConnectionService.IsSupported;
			}
		}

		[Export("hideShared")]
		private bool HideShared
		{
			get
			{
				// Shared is hidden when the current connection is private, or when the security
				// manager refuses EnableAdd(null, false).
				return Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.IsCurrent || !Daldevel.RemoteDesktopManager.Managers.SecurityManager.EnableAdd(null, false);
			}
		}

		private Daldevel.RemoteDesktopManager.Business.PlayListSaveLocation _location;
		public Daldevel.RemoteDesktopManager.Business.PlayListSaveLocation Location
		{ 
			get
			{ 
				return _location;
			}
			// Only the three button actions set this, so dismissing the dialog any other way
			// leaves it unchanged.
			private set
			{
				_location = value; 
			}
		}

		public new PlayListSaveLocationView View
		{
			get
			{
				return (PlayListSaveLocationView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (DialogHost != null)
			{
				// The host's Cancel is hidden and OK takes the cancel caption, so the one host
				// button closes the dialog without a location being chosen.
				DialogHost.CancelButton.Hidden = true;
				DialogHost.OKButton.Title = Daldevel.RemoteDesktopManager.Properties.UIResources.butCancel;
			}
			if (HideShared)
			{
				// With Shared hidden, the private vault button takes the shared button's frame and
				// so its place in the layout.
				butPrivateVault.Frame = butShared.Frame;
			}
		}

		[Action("butLocalClick:")]
		private void ButLocalClicked(NSObject sender)
		{
			Location = Daldevel.RemoteDesktopManager.Business.PlayListSaveLocation.Local;
			// With no dialog host the choice is only recorded and nothing is closed.
			if (DialogHost == null)
			{
				return;
			}

			DialogHost.Close();
		}

		[Action("butPrivateVaultClick:")]
		private void ButPrivateVaultClicked(NSObject sender)
		{
			Location = Daldevel.RemoteDesktopManager.Business.PlayListSaveLocation.PrivateVault;
			if (DialogHost == null)
			{
				return;
			}

			DialogHost.Close();
		}

		[Action("butSharedClick:")]
		private void ButSharedClicked(NSObject sender)
		{
			Location = Daldevel.RemoteDesktopManager.Business.PlayListSaveLocation.Shared;
			if (DialogHost == null)
			{
				return;
			}

			DialogHost.Close();
		}

		/// <summary>
		/// Each outlet is disposed and cleared, and the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (butPrivateVault != null)
			{
				butPrivateVault.Dispose();
				butPrivateVault = null;
			}
			if (butShared != null)
			{
				butShared.Dispose();
				butShared = null;
			}
		}
	}

}
