namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseEmbeddedViewController
	{
		/// <summary>The view is shown (not hidden) in its tab.</summary>
		public bool Visible
		{
			get { return View != null && !View.Hidden; }
			set
			{
				if (View != null)
				{
					View.Hidden = !value;
				}
			}
		}
	}
}
