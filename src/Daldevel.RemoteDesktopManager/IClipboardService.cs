using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IClipboardService : IService
	{
		void Copy(Connection[] connections, Connection[] connectionsWithGroups, ConnectionCopyParameters copyParameters);
		bool Copy(string text);
		Connection[] Paste(string group);
		bool SetText(string text);
	}
}
