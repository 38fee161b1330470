// IAdvancedSearch: the advanced search view that hosts the search fields; a field tells it when its parameters change.
namespace Daldevel.RemoteDesktopManager
{
	public interface IAdvancedSearch
	{
		/// <summary>Keeps the parameters of the search fields after one of them changed.</summary>
		void SaveSearchItemParametersModified();
	}
}
