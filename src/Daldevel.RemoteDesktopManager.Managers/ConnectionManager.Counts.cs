using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		private static int CountOf(params ConnectionType[] connectionTypes)
		{
			return RDMConnectionList.Items.Count(c => c != null && connectionTypes.Contains(c.ConnectionType));
		}

		public static int GroupCount
		{
			get { return CountOf(ConnectionType.Group); }
		}

		public static int CredentialCount
		{
			get { return CountOf(ConnectionType.Credential); }
		}

		public static int DataEntryCount
		{
			get { return CountOf(ConnectionType.DataEntry); }
		}

		public static int DocumentCount
		{
			get { return CountOf(ConnectionType.Document); }
		}

		public static int ContactCount
		{
			get { return CountOf(ConnectionType.Contact); }
		}

		public static int SessionScriptToolCount
		{
			get { return CountOf(ConnectionType.Macro, ConnectionType.MacroMac, ConnectionType.MacroSession, ConnectionType.SessionTool); }
		}

		/// <summary>The sessions: the items that are none of the kinds counted above.</summary>
		public static int SessionCount
		{
			get
			{
				return ItemCount - GroupCount - CredentialCount - DataEntryCount - DocumentCount - ContactCount - SessionScriptToolCount;
			}
		}
	}
}
