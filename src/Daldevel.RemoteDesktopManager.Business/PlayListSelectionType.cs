namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PlayListSelectionType
	{
		/// <summary>The session entries selected in the navigation.</summary>
		Favorites,

		/// <summary>The sessions open in tabs.</summary>
		Opened,
	}
}
