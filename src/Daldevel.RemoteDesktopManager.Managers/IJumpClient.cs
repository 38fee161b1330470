namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IJumpClient
	{
		/// <summary>Sends the text to the server on the named virtual channel.</summary>
		void SendOnVirtualChannel(string channelName, string data);
	}
}
