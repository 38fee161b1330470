namespace Daldevel.RemoteDesktopManager
{
	public static class INSViewExtensions
	{
		/// <summary>The view has the keyboard focus of its window.</summary>
		public static bool IsFirstResponder(this INSView view)
		{
			return view != null && view.Window != null && ReferenceEquals(view.Window.FirstResponder, view);
		}
	}
}
