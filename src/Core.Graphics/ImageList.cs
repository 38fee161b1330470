using System;
using System.Collections.Generic;

namespace Core.Graphics
{
	public class ImageList
	{
		public ImageList()
		{
			this.Images = new ImageCollection();
		}

		public ImageCollection Images { get; private set; }
	}

	public class ImageCollection
	{
		private readonly List<IImage> images = new List<IImage>();

		public int Count
		{
			get { return this.images.Count; }
		}

		public IImage this[int index]
		{
			get { return index >= 0 && index < this.images.Count ? this.images[index] : null; }
			set { this.images[index] = value; }
		}

		/// <summary>
		/// The image of this name; null when none has it.
		/// </summary>
		public IImage this[string key]
		{
			get { return this[this.IndexOfKey(key)]; }
		}

		public void Add(IImage image, Func<IImage, IImage> modifier)
		{
			this.images.Add(modifier != null && image != null ? modifier(image) : image);
		}

		/// <summary>
		/// Adds the images, each passed through the modifiers in turn (none when null).
		/// </summary>
		public void AddRange(IImage[] images, params Func<IImage, IImage>[] modifiers)
		{
			foreach (var image in images)
			{
				var modified = image;
				if (modifiers != null)
				{
					foreach (var modifier in modifiers)
					{
						if (modifier != null && modified != null)
						{
							modified = modifier(modified);
						}
					}
				}

				this.images.Add(modified);
			}
		}

		public void Clear()
		{
			this.images.Clear();
		}

		public bool ContainsKey(string key)
		{
			return this.IndexOfKey(key) >= 0;
		}

		public int IndexOf(IImage image)
		{
			return this.images.IndexOf(image);
		}

		public int IndexOfKey(string key)
		{
			return this.images.FindIndex(image => image != null && string.Equals(image.ImageName, key, StringComparison.OrdinalIgnoreCase));
		}
	}
}
