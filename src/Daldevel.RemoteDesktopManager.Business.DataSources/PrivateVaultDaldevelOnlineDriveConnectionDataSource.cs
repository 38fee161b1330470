using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>The private vault kept on the online drive, in the private folder of the user.</summary>
	[Serializable]
	public class PrivateVaultDaldevelOnlineDriveConnectionDataSource : DaldevelOnlineDriveConnectionDataSource
	{
		public PrivateVaultDaldevelOnlineDriveConnectionDataSource()
		{
			PrivateVaultMode = true;
		}
	}
}
