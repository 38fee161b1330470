// DataSourceLocation: where the program keeps the list of configured data sources (an option, handed on when the program restarts).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataSourceLocation
	{
		/// <summary>Beside the options, in the user's data folder.</summary>
		Default,
	}
}
