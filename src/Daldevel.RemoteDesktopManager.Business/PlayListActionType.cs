namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PlayListActionType
	{
		/// <summary>Makes it the current play list.</summary>
		Select,

		/// <summary>Opens its entries.</summary>
		Start,

		/// <summary>Makes it current, then opens its entries.</summary>
		OpenAndStart,
	}
}
