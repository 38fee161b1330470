namespace Daldevel.RemoteDesktopManager
{
	public static class ViewControllerFactories
	{
		/// <summary>Makes the editing page of an entry, by the entry's type.</summary>
		public static ConnectionViewControllerFactory ConnectionView { get; } = new ConnectionViewControllerFactory();
	}
}
