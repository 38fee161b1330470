namespace Daldevel.RemoteDesktopManager
{
	public interface IWindowService : IService
	{
		/// <summary>The main window (a Forms.IMainForm), once created.</summary>
		object MainWindow { get; }
	}
}
