// The user's private vault beside a shared data source, kept on the online drive.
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
