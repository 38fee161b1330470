namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ConnectionContent
	{
		/// <summary>The credential entries.</summary>
		Credentials,
	}
}
