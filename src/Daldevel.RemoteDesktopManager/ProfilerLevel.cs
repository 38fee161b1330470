namespace Daldevel.RemoteDesktopManager
{
	public enum ProfilerLevel
	{
		Minimal = 0,
		Standard = 1,
		Normal = 2,
		Info = 3,
		Performance = 4,
		Profile = 5,
		Data = 6,
		File = 7,
		Debug = 8,
		Verbose = 9,
		SQL = 10
	}
}
