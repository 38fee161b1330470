// IJumpClient: a remote session that carries the messages of the Jump agent running on its server (over a virtual channel).
namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IJumpClient
	{
		/// <summary>Sends the text to the server on the named virtual channel.</summary>
		void SendOnVirtualChannel(string channelName, string data);
	}
}
