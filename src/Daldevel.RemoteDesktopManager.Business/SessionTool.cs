using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SessionTool
	{
		public SessionTool(Connection connection)
		{
			Connection = connection;
		}

		public Connection Connection { get; private set; }

		public string ID => Connection.ID.ToString();

		public string Name => Connection.Name;

		/// <summary>Where the tool is offered (tool bar, context menu...).</summary>
		public MacroScriptToolVisibility DefaultVisibility => SessionToolTypeManager.GetDefaultVisibility(Connection);

		/// <summary>The entry's small image (its own, else the one of its type).</summary>
		public IImage SmallImage => ImageManager.GetSmallImage(Connection);
	}
}
