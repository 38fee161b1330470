using System;
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TwoFactorConfigurationViewController")]
	public class TwoFactorConfigurationViewController : BaseViewController
	{
		private TwoFactorAuthenticationType _authenticationType;
		private NSArray _authenticationTypes;

		public TwoFactorConfigurationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TwoFactorConfigurationViewController(NSCoder coder) : base(coder)
		{
		}

		public TwoFactorConfigurationViewController(ISecurityManager manager, TwoFactorAuthenticationType defaultAuthenticationType)
			: base("TwoFactorConfigurationView", NSBundle.MainBundle)
		{
			Manager = manager;
			_authenticationType = defaultAuthenticationType;
		}

		#region Properties

		public ISecurityManager Manager { get; private set; }

		/// <summary>The user whose second factor is set.</summary>
		public UserEntity User { get; set; }

		/// <summary>The second factor edited; the dialog writes the chosen kind into it.</summary>
		public TwoFactorInfo Info { get; private set; }

		/// <summary>An administrator sets the factor for the user (not the user for himself).</summary>
		public bool IsServerMode { get; private set; }

		/// <summary>The user has an e-mail address, so the factor may be sent by e-mail.</summary>
		public bool HasEmail { get; private set; }

		[Export("authenticationTypes")]
		public NSArray AuthenticationTypes
		{
			get
			{
				if (_authenticationTypes == null)
				{
					_authenticationTypes = UIHelper.GetEnumValues<TwoFactorAuthenticationType>(m => HasEmail || (TwoFactorAuthenticationType)m.EnumValue != TwoFactorAuthenticationType.Email);
				}

				return _authenticationTypes;
			}
		}

		[Export("selectedAuthenticationType")]
		public EnumValueModel SelectedAuthenticationType
		{
			get { return AuthenticationTypes.ToManagedArray<EnumValueModel>().FirstOrDefault(m => m.Value == (int)_authenticationType); }
			set
			{
				WillChangeValue("selectedAuthenticationType");
				if (value != null)
				{
					_authenticationType = (TwoFactorAuthenticationType)value.Value;
				}

				DidChangeValue("selectedAuthenticationType");
			}
		}

		#endregion

		/// <summary>Sets the dialog for an administrator who sets the second factor of <paramref name="user"/>.</summary>
		public void InitializeServerMode(UserEntity user, TwoFactorInfo info, bool hasEmail)
		{
			User = user;
			Info = info;
			HasEmail = hasEmail;
			IsServerMode = true;
			_authenticationTypes = null;

			if (info != null && (hasEmail || info.AuthenticationType != TwoFactorAuthenticationType.Email))
			{
				_authenticationType = info.AuthenticationType;
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (Info != null && Info.AuthenticationType != _authenticationType)
			{
				Info.AuthenticationType = _authenticationType;
				Info.IsConfigured = false;
				Info.Key = string.Empty;
			}

			return true;
		}
	}
}
