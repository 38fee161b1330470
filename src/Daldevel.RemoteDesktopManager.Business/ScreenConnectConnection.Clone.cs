namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class ScreenConnectConnection
	{
		/// <summary>A copy of the settings (values only).</summary>
		public ScreenConnectConnection Clone()
		{
			return (ScreenConnectConnection)this.MemberwiseClone();
		}
	}
}
