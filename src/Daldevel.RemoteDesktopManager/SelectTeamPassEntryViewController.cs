using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectTeamPassEntryViewController")]
	public class SelectTeamPassEntryViewController : BaseViewController
	{
		private string _host;
		private string _apiKey;
		private string _username;

		#region Constructors

		public SelectTeamPassEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectTeamPassEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectTeamPassEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectTeamPassEntryViewController(string host, string apiKey, string username) : base(nameof(SelectTeamPassEntryViewController), NSBundle.MainBundle)
		{
			Host = host;
			ApiKey = apiKey;
			Username = username;
		}

		#endregion

		[Export("host")]
		public string Host
		{
			get { return _host; }
			set
			{
				WillChangeValue("host");
				_host = value;
				DidChangeValue("host");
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

		[Export("username")]
		public string Username
		{
			get { return _username; }
			set
			{
				WillChangeValue("username");
				_username = value;
				DidChangeValue("username");
			}
		}

		public TeamPassCredentialNode SelectedCredential { get; set; }

		public void SetupTeamPass(string host, string apiKey)
		{
			TeamPassManagement.TeamPassHelper.Uri = host;
			TeamPassManagement.TeamPassHelper.ApiKey = apiKey;
		}

		/// <summary>The item of the server with that ID (its login and password).</summary>
		public TeamPassManagement.TeamPassItem SelectedCredentialItem(string id)
		{
			var items = TeamPassManagement.TeamPassHelper.GetItemInformation(id).Result;
			return items?.FirstOrDefault() ?? new TeamPassManagement.TeamPassItem();
		}
	}
}
