using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class DataEntryAlarmValue
	{
		public string AlarmCode { get; set; } = string.Empty;

		public string Employee { get; set; } = string.Empty;

		public string EmployeeCode { get; set; } = string.Empty;

		/// <summary>The code is hidden until the user asks to see it.</summary>
		public bool IsProtected { get; set; }
	}
}
