// The two-factor settings of a user as the SQL Server source stores them (XML in UsersSecurity.TwoFactorInfo).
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
