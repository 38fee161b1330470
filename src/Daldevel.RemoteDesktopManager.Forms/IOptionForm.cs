namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IOptionForm
	{
		/// <summary>An option changed that takes effect only once the program restarts.</summary>
		bool RestartRequired { get; }
	}
}
