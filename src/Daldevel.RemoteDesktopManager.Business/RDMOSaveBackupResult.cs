namespace Daldevel.RemoteDesktopManager.Business
{
	public class RDMOSaveBackupResult
	{
		public RDMOSaveBackupResult(bool success, string message)
		{
			this.Success = success;
			this.Message = message;
		}

		public bool Success { get; private set; }

		public string Message { get; private set; }
	}
}
