using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class RemoteCommandBatchContext
	{
		public ConnectionContext ConnectionContext { get; set; } = new ConnectionContext();

		public List<RemoteCommand> Commands { get; } = new List<RemoteCommand>();
	}
}
