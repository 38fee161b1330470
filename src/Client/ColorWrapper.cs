using AppKit;

namespace Client
{
	public abstract class ColorWrapper
	{
		protected ColorWrapper(float red, float green, float blue, float alpha)
		{
			Red = red;
			Green = green;
			Blue = blue;
			Alpha = alpha;
		}

		public float Red { get; private set; }

		public float Green { get; private set; }

		public float Blue { get; private set; }

		public float Alpha { get; private set; }
	}

	/// <summary>A color as an NSColor.</summary>
	public class NSColorWrapper : ColorWrapper
	{
		public NSColorWrapper(float red, float blue, float green, float alpha)
			: base(red, green, blue, alpha)
		{
		}

		public NSColor Color
		{
			get { return NSColor.FromRgba(Red, Green, Blue, Alpha); }
		}
	}
}
