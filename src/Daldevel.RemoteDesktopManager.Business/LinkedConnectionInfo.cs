using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class LinkedConnectionInfo
	{
		public LinkedConnectionInfo(Connection linkedConnection)
		{
			LinkedConnection = linkedConnection;
		}

		/// <summary>The entry that refers to the other.</summary>
		public Connection LinkedConnection { get; private set; }
	}
}
