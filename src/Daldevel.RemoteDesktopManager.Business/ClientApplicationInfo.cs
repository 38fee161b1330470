namespace Daldevel.RemoteDesktopManager.Business
{
	public class ClientApplicationInfo
	{
		public string Version { get; set; } = string.Empty;

		public ClientPlatform ApplicationPlatform { get; set; }

		public ClientApplication ApplicationSource { get; set; }

		public override string ToString()
		{
			return ApplicationSource + " " + Version + " (" + ApplicationPlatform + ")";
		}
	}
}
