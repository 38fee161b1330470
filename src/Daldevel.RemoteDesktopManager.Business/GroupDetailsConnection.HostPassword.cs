namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class GroupDetailsConnection
	{
		public string Host { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;
	}
}
