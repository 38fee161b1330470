namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataSourceLocation
	{
		/// <summary>Beside the options, in the user's data folder.</summary>
		Default,
	}
}
