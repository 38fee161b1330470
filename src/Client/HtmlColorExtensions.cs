using System;
using AppKit;

namespace Client
{
	public static class HtmlColorExtensions
	{
		/// <summary>The color the text names; null when the text is empty or names no color.</summary>
		public static NSColor ToNSColor(this string htmlColor)
		{
			if (string.IsNullOrWhiteSpace(htmlColor))
			{
				return null;
			}

			System.Drawing.Color color;
			try
			{
				var text = htmlColor.Trim();
				if (text.StartsWith("#", StringComparison.Ordinal) && text.Length == 9)
				{
					color = System.Drawing.Color.FromArgb(Convert.ToInt32(text.Substring(1), 16));
				}
				else
				{
					color = System.Drawing.ColorTranslator.FromHtml(text);
				}
			}
			catch (Exception)
			{
				return null;
			}

			if (color.IsEmpty)
			{
				return null;
			}

			return NSColor.FromRgba(color.R, color.G, color.B, color.A);
		}
	}
}
