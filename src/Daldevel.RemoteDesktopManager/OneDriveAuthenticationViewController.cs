using System;
using System.Threading.Tasks;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using KoenZomers.OneDrive.Api;

namespace Daldevel.RemoteDesktopManager
{
	[Register(nameof(OneDriveAuthenticationViewController))]
	public class OneDriveAuthenticationViewController : BaseViewController
	{
		private readonly NSButton signInButton = new NSButton();
		private readonly NSTextField redirectField = new NSTextField();

		public OneDriveAuthenticationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OneDriveAuthenticationViewController(NSCoder coder) : base(coder)
		{
		}

		public OneDriveAuthenticationViewController(SkyDriveConnection connection)
			: base(nameof(OneDriveAuthenticationViewController), NSBundle.MainBundle)
		{
			if (connection != null && connection.OneDriveType == OneDriveType.ForBusiness)
			{
				OneDriveApi = new OneDriveForBusinessO365Api(connection.ForBusinessClientID, connection.ForBusinessSecretID);
			}
			else
			{
				OneDriveApi = new OneDriveConsumerApi("ONEDRIVE_CONSUMER_CLIENT_ID", "ONEDRIVE_CONSUMER_CLIENT_SECRET");
			}
		}

		/// <summary>The account's API; its AccessToken stays null until the sign-in succeeds.</summary>
		public OneDriveApi OneDriveApi { get; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.OneDriveAuthentication_Title;

			signInButton.Title = UIResources.butOneDriveSignIn;
			signInButton.BezelStyle = NSBezelStyle.Rounded;
			signInButton.SetButtonType(NSButtonType.MomentaryPushIn);
			signInButton.Activated += (sender, e) => OpenSignInPage();

			redirectField.PlaceholderString = UIResources.lblOneDriveRedirectAddress;

			View.AddSubview(signInButton);
			View.AddSubview(redirectField);
		}

		private void OpenSignInPage()
		{
			if (OneDriveApi != null)
			{
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(OneDriveApi.GetAuthenticationUri().AbsoluteUri));
			}
		}

		public override bool OnBeforeOKClick()
		{
			var code = OneDriveApi.GetAuthorizationCode(redirectField.StringValue);
			if (string.IsNullOrEmpty(code))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.TheAccountNotValidatedYet);
				return false;
			}

			try
			{
				Task.Run(() => OneDriveApi.GetAccessToken(code)).Wait();
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				Kernel.UIService.ShowErrorMessage(MsgResources.TheAccountNotValidatedYet);
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
