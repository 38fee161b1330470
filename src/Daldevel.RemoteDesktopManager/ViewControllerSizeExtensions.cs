using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class ViewControllerSizeExtensions
	{
		extension(NSViewController viewController)
		{
			public System.nfloat Width
			{
				get { return viewController.View != null ? viewController.View.Frame.Width : 0; }
			}

			public System.nfloat Height
			{
				get { return viewController.View != null ? viewController.View.Frame.Height : 0; }
			}
		}
	}
}
