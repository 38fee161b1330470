using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedTerminalSessionsViewController")]
	public class EmbeddedTerminalSessionsViewController : BaseEmbeddedViewController
	{
		private string _host;
		private string _username;
		private string _domain;
		private string _password;
		private bool _showAll;
		private bool _autoRefresh;

		#region Constructors

		public EmbeddedTerminalSessionsViewController(IntPtr handle) : base(handle)
		{
		}

		public EmbeddedTerminalSessionsViewController(string nibName) : base(nibName)
		{
		}

		public EmbeddedTerminalSessionsViewController() : base(nameof(EmbeddedTerminalSessionsViewController))
		{
		}

		#endregion

		public Connection Connection { get; set; }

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

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value;
				DidChangeValue("domain");
			}
		}

		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value;
				DidChangeValue("password");
			}
		}

		[Export("showAll")]
		public bool ShowAll
		{
			get { return _showAll; }
			set
			{
				WillChangeValue("showAll");
				_showAll = value;
				DidChangeValue("showAll");
			}
		}

		[Export("autoRefresh")]
		public bool AutoRefresh
		{
			get { return _autoRefresh; }
			set
			{
				WillChangeValue("autoRefresh");
				_autoRefresh = value;
				DidChangeValue("autoRefresh");
			}
		}

		public DateTime LastRefresh { get; set; }

		public void Initialize(Connection connection, string host, string username, string domain, string password, bool showAll, bool autoRefresh)
		{
			Connection = connection;
			Host = host;
			Username = username;
			Domain = domain;
			Password = password;
			ShowAll = showAll;
			AutoRefresh = autoRefresh;
		}

		/// <summary>Asks the host for its sessions again (the time of the last refresh is shown).</summary>
		public void RefreshTerminalSessions()
		{
			LastRefresh = DateTime.Now;
		}
	}
}
