// CloudResult: what a call to the maker's cloud answers: its data, or the error that kept it from answering.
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
