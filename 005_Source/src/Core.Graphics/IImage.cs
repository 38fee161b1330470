// IImage: an image the business code holds without knowing the platform (Daldevel.Graphics.Image wraps an NSImage).
using System;

namespace Core.Graphics
{
	public interface IImage
	{
		string ImageName { get; set; }

		IImage Copy();
	}
}
