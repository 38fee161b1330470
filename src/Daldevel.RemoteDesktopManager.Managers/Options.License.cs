using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class Options
	{
		/// <summary>
		/// The data source whose licence the user is registered with; Guid.Empty when the registration is the user's own.
		/// </summary>
		public Guid LicenseDataSourceID { get; set; }
	}
}
