// ConnectionContent: the kind of entries a search of the loaded entries asks for.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ConnectionContent
	{
		/// <summary>The credential entries.</summary>
		Credentials,
	}
}
