namespace Daldevel.RemoteDesktopManager.Forms
{
	// An embedded session that shows a remote screen through VNC: the local clipboard can be pasted to it.
	public interface IVNCView
	{
		/// <summary>Sends the text of the local clipboard to the clipboard of the remote machine.</summary>
		void PasteToDistantClipboard();
	}
}
