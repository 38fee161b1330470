namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public class CloudResult<T>
	{
		public CloudResult(T data, string error = null)
		{
			Data = data;
			Error = error;
		}

		public T Data { get; private set; }

		public string Error { get; private set; }

		public bool IsError
		{
			get { return !string.IsNullOrEmpty(Error); }
		}
	}
}
