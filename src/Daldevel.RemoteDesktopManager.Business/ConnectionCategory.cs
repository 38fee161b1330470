namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The group a session type is listed in: remote connections (applications), virtualization, cloud explorers, other.
	/// </summary>
	public enum ConnectionCategory
	{
		Null,
		Application,
		Virtual,
		Cloud,
		Other,
	}
}
