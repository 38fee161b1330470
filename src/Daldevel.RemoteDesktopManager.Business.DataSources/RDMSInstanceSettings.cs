using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public class RDMSInstanceSettings
	{
		/// <summary>
		/// The number of 30-second steps an e-mailed second-factor code stays valid for (0: only the current one).
		/// </summary>
		public int TwoFactorEmailInterval { get; set; }
	}
}
