namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IAdvancedSearchForm
	{
		/// <summary>Runs the search again on the current data.</summary>
		void RefreshData();
	}
}
