namespace Daldevel.RemoteDesktopManager
{
	public enum DebugLevel
	{
		None = 0,
		InternalCriticalError = 1,
		Error = 2,
		Notice = 3,
		Info = 4,
		Low = 5,
		Debug = 6,
		DebugLow = 7,
		DebugExtraLow = 8,
		DataSource = 9,
		DataSourceLoad = 10,
		Diagnostic = 11,
		Verbose = 12,
		Trace = 13,
		Full = 14
	}
}
