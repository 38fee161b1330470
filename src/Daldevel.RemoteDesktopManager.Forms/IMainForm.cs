using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IMainForm
	{
		string Filter { get; set; }
		ITreeConnectionSource TreeSource { get; }
		void ApplyFilter();
		void CheckForUpdate();
		void LoadAllConnectionView(bool saveState);
		void Lock();
		void RefreshAllConnectionView(bool saveState, bool checkOnline);
		void RefreshDataSources();
		void RefreshRepositories();
		void SelectConnections(Connection connection);
		void SelectConnections(Connection[] connections);
		void SelectDataSource(System.Guid dataSourceId);
		void SetControlStates();
		bool Unlock();
	}
}
