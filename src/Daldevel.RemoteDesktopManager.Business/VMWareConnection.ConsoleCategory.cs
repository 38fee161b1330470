namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class VMWareConnection
	{
		/// <summary>Where the consoles of the virtual machines open.</summary>
		public VMWareConsoleCategory VMWareCategory { get; set; }
	}
}
