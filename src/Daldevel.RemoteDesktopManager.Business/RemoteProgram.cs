using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteProgram
	{
		public string Name { get; set; }

		public string Vendor { get; set; }

		public string Version { get; set; }

		public DateTime InstallDate { get; set; }

		public string HelpLink { get; set; }

		public string HelpTelephone { get; set; }

		public string InstallLocation { get; set; }

		public string LocalPackage { get; set; }

		public string RegCompany { get; set; }

		public string RegOwner { get; set; }

		public string SKUNumber { get; set; }

		public string URLInfoAbout { get; set; }

		public string URLUpdateInfo { get; set; }
	}
}
