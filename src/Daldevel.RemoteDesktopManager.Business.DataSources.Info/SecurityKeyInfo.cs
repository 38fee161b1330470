using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.Info
{
	[Serializable]
	public class SecurityKeyInfo
	{
		public string UserInfoID { get; set; }

		public TwoFactorInfo TwoFactorInfo { get; set; }

		public string ToXml()
		{
			return SerializationManager.SaveObjectToString(this);
		}
	}
}
