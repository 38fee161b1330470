namespace Daldevel.RemoteDesktopManager.Business
{
	public class SCredential
	{
		public string Id { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public string Username { get; set; } = string.Empty;
	}
}
