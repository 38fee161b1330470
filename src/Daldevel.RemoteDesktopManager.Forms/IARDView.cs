namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IARDView
	{
		/// <summary>Asks the distant machine for its clipboard, which then comes to the local one.</summary>
		void RequestDistantClipboard();
	}
}
