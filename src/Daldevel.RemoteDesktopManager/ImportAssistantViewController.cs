using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportAssistantViewController")]
	public class ImportAssistantViewController : BaseViewController
	{
		private string hostNames = string.Empty;

		public ImportAssistantViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ImportAssistantViewController(NSCoder coder) : base(coder)
		{
		}

		public ImportAssistantViewController() : base("ImportAssistantViewController", NSBundle.MainBundle)
		{
		}

		[Export("hostNames")]
		public string HostNames
		{
			get { return hostNames; }
			set
			{
				WillChangeValue("hostNames");
				hostNames = value ?? string.Empty;
				DidChangeValue("hostNames");
			}
		}

		/// <summary>The type of the entries made.</summary>
		public ConnectionType ConnectionType { get; set; } = ConnectionType.RDPConfigured;

		/// <summary>The host names typed, once each.</summary>
		public string[] Hosts
		{
			get
			{
				return HostNames.Split(new[] { '\r', '\n', ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(h => h.Trim())
					.Where(h => h.Length > 0)
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.ToArray();
			}
		}

		/// <summary>The field of the host names.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var hosts = new NSTextField { PlaceholderString = UIResources.lblHostNames };
			hosts.Bind("value", this, "hostNames", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(hosts);
		}

		public override bool OnBeforeOKClick()
		{
			var dataSource = ConnectionManager.DataSource;
			var hosts = Hosts;
			if (dataSource == null || hosts.Length == 0)
			{
				return false;
			}

			var folder = ConnectionManager.CurrentGroup.Path;
			dataSource.BeginBatch();
			try
			{
				foreach (var host in hosts)
				{
					Kernel.ConnectionService.AddConnection(dataSource, new Connection
					{
						ID = Guid.NewGuid(),
						ConnectionType = ConnectionType,
						Name = host,
						Host = host,
						Group = folder,
					});
				}
			}
			finally
			{
				dataSource.EndBatch();
			}

			return true;
		}
	}
}
