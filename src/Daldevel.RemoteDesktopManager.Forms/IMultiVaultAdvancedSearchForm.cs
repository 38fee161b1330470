namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IMultiVaultAdvancedSearchForm
	{
		/// <summary>Runs the search again on the current data.</summary>
		void RefreshData();
	}
}
