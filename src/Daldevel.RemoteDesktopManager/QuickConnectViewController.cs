using System;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	[Register("QuickConnectViewController")]
	public class QuickConnectViewController : BaseViewController
	{
		/// <summary>The kinds of session a quick connect opens, as QuickConnectManager knows them.</summary>
		private static readonly string[] QuickConnectTypes = { "RDP", "VNC", "SSH", "FTP", "SFTP", "HTTP" };

		private string _hostName = string.Empty;
		private string _selectedType = QuickConnectTypes[0];
		private NSTextField _userName;
		private NSTextField _password;

		#region Constructors

		public QuickConnectViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public QuickConnectViewController(NSCoder coder) : base(coder)
		{
		}

		public QuickConnectViewController() : base(nameof(QuickConnectViewController), NSBundle.MainBundle)
		{
			var history = OptionManager.Options.QuickConnect;
			if (history != null && history.Count > 0)
			{
				_hostName = history[0];
			}
		}

		#endregion

		#region Properties

		/// <summary>The hosts connected to before, newest first.</summary>
		[Export("hostHistory")]
		public string[] HostHistory
		{
			get { return (OptionManager.Options.QuickConnect ?? new System.Collections.Generic.List<string>()).ToArray(); }
		}

		[Export("hostName")]
		public string HostName
		{
			get { return _hostName; }
			set
			{
				WillChangeValue("hostName");
				_hostName = value ?? string.Empty;
				DidChangeValue("hostName");
			}
		}

		[Export("types")]
		public string[] Types
		{
			get { return QuickConnectTypes; }
		}

		[Export("selectedType")]
		public string SelectedType
		{
			get { return _selectedType; }
			set
			{
				WillChangeValue("selectedType");
				_selectedType = QuickConnectTypes.Contains(value) ? value : QuickConnectTypes[0];
				DidChangeValue("selectedType");
			}
		}

		#endregion

		#region Methods

		/// <summary>The host field, the popup of the kinds of session, and the user name and password fields.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", this, "hostName", ObjectHelper.NSDictionaryEmpty);

			var type = new NSPopUpButton();
			type.Bind("content", this, "types", ObjectHelper.NSDictionaryEmpty);
			type.Bind("selectedValue", this, "selectedType", ObjectHelper.NSDictionaryEmpty);

			View.AddSubview(host);
			View.AddSubview(type);
			View.AddSubview(_userName = new NSTextField { PlaceholderString = UIResources.lblUserName });
			View.AddSubview(_password = new NSSecureTextField { PlaceholderString = UIResources.lblPassword });
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			var host = HostName.Trim();
			if (string.IsNullOrEmpty(host))
			{
				DialogHelper.ShowError(MsgResources.PleaseEnterAHostName);
				return false;
			}

			QuickConnectManager.Add(host);

			return QuickConnectManager.QuickConnect(new QuickConnectParameter
			{
				HostName = host,
				QuickConnectType = SelectedType,
				UserName = _userName.StringValue,
				Password = _password.StringValue.ToSecureString(),
			});
		}

		#endregion
	}
}
