using System.IO;

namespace Core.Graphics
{
	public static class BitmapWrapperUtils
	{
		public static IBitmapWrapper FromStream(Stream stream)
		{
			if (stream == null)
				return null;

			return Daldevel.RemoteDesktopManager.Kernel.BitmapWrapperFactory.Create(stream);
		}
	}
}
