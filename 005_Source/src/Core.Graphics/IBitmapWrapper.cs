// IBitmapWrapper: an image read from a file or a stream, with its size in pixels.
namespace Core.Graphics
{
	public interface IBitmapWrapper : IImage
	{
		int Height { get; }

		int Width { get; }
	}
}
