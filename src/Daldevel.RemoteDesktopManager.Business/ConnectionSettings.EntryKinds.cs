namespace Daldevel.RemoteDesktopManager.Business
{
	using System.Linq;

	public partial class DataEntryConnection
	{
		/// <summary>The main type of the data entry: the first of its types (an account when it has none).</summary>
		public DataEntryConnectionType CommonConnectionType()
		{
			var info = this.connectionTypes.FirstOrDefault(i => i != null);
			return info != null ? info.DataEntryConnectionType : DataEntryConnectionType.Credential;
		}
	}

	public partial class DocumentConnection
	{
		/// <summary>Whether the document may be saved to a file out of the data source.</summary>
		public bool AllowExport { get; set; } = true;
	}

	public partial class ConnectionMetaInformation
	{
		/// <summary>The host runs Hyper-V (one of its server roles).</summary>
		public bool IsHyperVServer
		{
			get { return (this.ServerRoles & ServerFeatureRole.HyperV) == ServerFeatureRole.HyperV; }
		}

		public bool IsVMwareServer { get; set; }

		public bool IsXenServer { get; set; }
	}
}
