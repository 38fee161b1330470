using System.IO;

namespace Core.Graphics
{
	public interface IImageFactory
	{
		IImage Create();
	}

	public interface IBitmapWrapperFactory
	{
		IBitmapWrapper Create(string path);

		IBitmapWrapper Create(Stream stream);

		IBitmapWrapper Create(IBitmapWrapper original, int width, int height);
	}
}
