namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class Options
	{
		/// <summary>The name shown to the other side of a Wayk session, unless the session gives another.</summary>
		public string DefaultFriendlyName { get; set; }
	}
}
