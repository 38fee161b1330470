// GroupDetailsConnection: the machine a folder of a computer type (computer, server, device...) stands for, and the
// password its settings page edits.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class GroupDetailsConnection
	{
		public string Host { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;
	}
}
