namespace Daldevel.RemoteDesktopManager.Business
{
	public class RemoteCommand
	{
		public RemoteCommand(string name, string script, RemoteCommandBatchStatus status)
		{
			Name = name;
			Script = script;
			Status = status ?? new RemoteCommandBatchStatus();
		}

		public string Name { get; private set; }

		public string Script { get; private set; }

		public RemoteCommandBatchStatus Status { get; private set; }
	}
}
