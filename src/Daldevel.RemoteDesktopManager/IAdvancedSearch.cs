namespace Daldevel.RemoteDesktopManager
{
	public interface IAdvancedSearch
	{
		/// <summary>Keeps the parameters of the search fields after one of them changed.</summary>
		void SaveSearchItemParametersModified();
	}
}
