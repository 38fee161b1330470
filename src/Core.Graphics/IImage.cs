using System;

namespace Core.Graphics
{
	public interface IImage
	{
		string ImageName { get; set; }

		IImage Copy();
	}
}
