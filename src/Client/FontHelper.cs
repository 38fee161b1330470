using System;
using AppKit;

namespace Client
{
	public static class FontHelper
	{
		/// <summary>
		/// The font of that name and size (the system font when no name is given or the font is not installed).
		/// </summary>
		public static NSFont GetFont(string fontName, nfloat fontSize)
		{
			NSFont font = null;
			if (!string.IsNullOrEmpty(fontName))
			{
				font = NSFont.FromFontName(fontName, fontSize);
			}

			return font ?? NSFont.SystemFontOfSize(fontSize);
		}

		/// <summary>
		/// Gives the controls in the view (the action lists of a dashboard) the small system font, except those whose
		/// font was set to something else than the system font.
		/// </summary>
		public static void ChangeResultFontSmallIfNotCustomized(NSView view)
		{
			if (view == null)
			{
				return;
			}

			var control = view as NSControl;
			if (control != null && IsDefaultFont(control.Font))
			{
				control.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
			}

			foreach (var subview in view.Subviews)
			{
				ChangeResultFontSmallIfNotCustomized(subview);
			}
		}

		/// <summary>Whether the font has all these traits (bold, italic, fixed pitch...).</summary>
		public static bool HasTraits(this NSFont font, NSFontSymbolicTraits traits)
		{
			if (font == null)
			{
				return false;
			}

			NSFontSymbolicTraits fontTraits = 0;
			var name = font.FontName ?? string.Empty;
			if (font.IsFixedPitch)
			{
				fontTraits |= NSFontSymbolicTraits.MonoSpaceTrait;
			}
			if (name.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				fontTraits |= NSFontSymbolicTraits.BoldTrait;
			}
			if (name.IndexOf("Italic", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Oblique", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				fontTraits |= NSFontSymbolicTraits.ItalicTrait;
			}

			return (fontTraits & traits) == traits;
		}

		private static bool IsDefaultFont(NSFont font)
		{
			return font == null || font.Equals(NSFont.SystemFontOfSize(NSFont.SystemFontSize));
		}
	}
}
