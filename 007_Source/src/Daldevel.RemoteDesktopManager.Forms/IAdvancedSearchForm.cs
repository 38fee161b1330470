// IAdvancedSearchForm: the advanced search window as the rest of the program sees it; it searches again when the data changes.
namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IAdvancedSearchForm
	{
		/// <summary>Runs the search again on the current data.</summary>
		void RefreshData();
	}
}
