using System;
using System.Linq;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PMProMyAccountSettingsViewController")]
	public class PMProMyAccountSettingsViewController : BaseViewController
	{
		private string _name;
		private string _url;
		private string _userName;
		private string _token;

		public PMProMyAccountSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PMProMyAccountSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public PMProMyAccountSettingsViewController() : base("PMProMyAccountSettingsView", NSBundle.MainBundle)
		{
		}

		[Export("name")]
		public string Name
		{
			get { return _name; }
			set
			{
				WillChangeValue("name");
				_name = value;
				DidChangeValue("name");
			}
		}

		[Export("url")]
		public string Url
		{
			get { return _url; }
			set
			{
				WillChangeValue("url");
				_url = value;
				DidChangeValue("url");
			}
		}

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
			}
		}

		[Export("token")]
		public string Token
		{
			get { return _token; }
			set
			{
				WillChangeValue("token");
				_token = value;
				DidChangeValue("token");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Token))
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheAccountNameAndTheTokenAreRequired);
				return false;
			}

			var settings = Kernel.DataSourceService.UserSettings;
			var tokens = (settings.PMProTokenArray ?? new PMProToken[0])
				.Where(t => t != null && !string.Equals(t.Name, Name, StringComparison.OrdinalIgnoreCase))
				.ToList();
			tokens.Add(new PMProToken { Name = Name, Url = Url, UserName = UserName, Token = Token, Workstation = Environment.MachineName });
			settings.PMProTokenArray = tokens.ToArray();
			Kernel.DataSourceService.SaveUserSettings();

			return true;
		}
	}
}
