namespace Core.Graphics
{
	public interface IBitmapWrapper : IImage
	{
		int Height { get; }

		int Width { get; }
	}
}
