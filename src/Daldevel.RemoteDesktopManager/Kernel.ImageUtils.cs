namespace Daldevel.RemoteDesktopManager
{
	public static partial class Kernel
	{
		public static IImageUtilsService ImageUtilsService
		{
			get { return ServiceContainer.Resolve<IImageUtilsService>(); }
		}
	}
}
