namespace Daldevel.RemoteDesktopManager
{
	public enum ImportMode
	{
		/// <summary>visionapp Remote Desktop exports (.vre, .vrd, .rde) and their CSV lists.</summary>
		Vision,
	}
}
