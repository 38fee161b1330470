using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteRegistryViewController")]
	public class EmbeddedRemoteRegistryViewController : EmbeddedRemoteManagementViewController
	{
		public const string DefaultKeyPath = "HKLM:\\SOFTWARE";

		public EmbeddedRemoteRegistryViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedRemoteRegistryViewController(Connection connection)
			: base(connection)
		{
		}

		/// <summary>The key whose sub-keys are listed.</summary>
		public string KeyPath { get; private set; } = DefaultKeyPath;

		protected override string ListTitle
		{
			get { return UIResources.mnuViewRemoteRegistry; }
		}

		protected override string Query
		{
			get
			{
				return "Get-ChildItem -Path '" + KeyPath.Replace("'", "''") + "' | ForEach-Object { [pscustomobject]@{ Name = $_.PSChildName; SubKeyCount = $_.SubKeyCount; ValueCount = $_.ValueCount } }";
			}
		}

		public override string[] Columns
		{
			get { return new[] { "Name", "SubKeyCount", "ValueCount" }; }
		}
	}
}
