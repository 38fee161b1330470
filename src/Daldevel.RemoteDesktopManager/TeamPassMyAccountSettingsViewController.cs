using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TeamPassMyAccountSettingsViewController")]
	public class TeamPassMyAccountSettingsViewController : BaseViewController
	{
		private string _url;
		private string _apiKey;

		public TeamPassMyAccountSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TeamPassMyAccountSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public TeamPassMyAccountSettingsViewController() : base("TeamPassMyAccountSettingsView", NSBundle.MainBundle)
		{
			var settings = Kernel.DataSourceService.UserSettings;
			Url = settings.TeamPassUrl;
			ApiKey = settings.TeamPassApiKey;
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

		[Export("apiKey")]
		public string ApiKey
		{
			get { return _apiKey; }
			set
			{
				WillChangeValue("apiKey");
				_apiKey = value;
				DidChangeValue("apiKey");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			var settings = Kernel.DataSourceService.UserSettings;
			settings.TeamPassUrl = Url;
			settings.TeamPassApiKey = ApiKey;
			Kernel.DataSourceService.SaveUserSettings();

			return true;
		}
	}
}
