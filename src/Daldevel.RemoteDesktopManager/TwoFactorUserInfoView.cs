/*
 * Shows one button whose title is a user's configured two-factor authentication type, or a
 * "configure" caption when none exists. The button is built at construction. Initialize must run
 * after UserModel is set, because it loads that user's info from the security manager at once.
 * Clicking runs a configuration sheet: on OK the edited info is kept for Save, and otherwise the
 * stored info is reloaded.
 */
using System;
using System.Windows.Forms;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using AppKit;
using Client;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TwoFactorUserInfoView")]
	public class TwoFactorUserInfoView : NSView
	{
		private readonly NSButton _butConfigure = new NSButton();

		private UserEntityModel _userEntity;
		[Export("userEntity")]
		private UserEntityModel UserModel
		{
			get
			{
				return _userEntity;
			}
			set
			{
				// The assignment is bracketed so key-value observers of "userEntity" are notified.
				WillChangeValue("userEntity");
				_userEntity = value;
				DidChangeValue("userEntity");
			}
		}

		private ISecurityManager _manager;
		private ISecurityManager Manager
		{
			get
			{
				return _manager;
			}
			set
			{
				_manager = value;
			}
		}

		public TwoFactorUserInfoView(CGRect frameRect) : base(frameRect)
		{
			Init();
		}

		public TwoFactorUserInfoView(IntPtr handle) : base(handle) 
		{
			Init();
		}

		public void Initialize(ISecurityManager manager)
		{
			Manager = manager;
			UpdateView();
		}

		private TwoFactorInfo _info = null;
		public bool Save()
		{
			// With nothing loaded or configured there is nothing to write, so the result is false.
			if (_info == null)
			{
				return false;
			}

			return Manager.SaveTwoFactorInfo(UserModel.UserEntity.UserSecurity.ID, _info);
		}

		private void Init()
		{
			_butConfigure.BezelStyle = NSBezelStyle.RegularSquare;
			_butConfigure.SetButtonType(NSButtonType.MomentaryPushIn);
			_butConfigure.Activated += ButConfigureClicked;
			AddSubview(_butConfigure);
			// The left and bottom margins are flexible when the view resizes.
			_butConfigure.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin;
		}

		private void UpdateView(TwoFactorInfo info = null)
		{
			// A null argument means reload from the manager; a given info is cached as is.
			if (info == null)
			{
				_info = Manager.GetTwoFactorInfo(UserModel.UserEntity.UserSecurity.ID);
			}
			else
			{
				_info = info;
			}

			if (_info != null)
			{
				var authenticationType = _info.AuthenticationType;
				_butConfigure.Title = Kernel.LocalizationService.GetEnumText<TwoFactorAuthenticationType>(authenticationType);
				
			}
			else
			{
				_butConfigure.Title = UIResources.butConfigure;
			}

			_butConfigure.SizeToFit();
			// The button keeps its fitted width but spans the view's full height, starting at the
			// origin.
			_butConfigure.Frame = new CGRect(0, 0, _butConfigure.Frame.Width, Frame.Height);
		}

		private void ButConfigureClicked(object sender, EventArgs e)
		{
			var info = Manager.GetTwoFactorInfo(UserModel.UserEntity.UserSecurity.ID);

			if (info == null)
			{
				// A user with no stored info starts from a blank object that the sheet fills.
				info = new TwoFactorInfo();
			}

			var ctrl = new TwoFactorConfigurationViewController(Manager, Manager.DefaultTwoFactorAuthentication);
			ctrl.InitializeServerMode(UserModel.UserEntity, info, !string.IsNullOrEmpty(UserModel.UserAccount.Email));

			ctrl.User = UserModel.UserEntity;
			// On OK the same object the sheet edited is cached, so Save writes it; any other
			// result drops the edits by reloading.
			if (DialogResult.OK == DialogHelper.RunSheetForController(ctrl))
			{
				UpdateView(info);
			}
			else
			{
				UpdateView();
			}
		}
	}
}
