// IARDView: a session view on an Apple Remote Desktop (ARD) machine, whose clipboard the user can fetch.
namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IARDView
	{
		/// <summary>Asks the distant machine for its clipboard, which then comes to the local one.</summary>
		void RequestDistantClipboard();
	}
}
