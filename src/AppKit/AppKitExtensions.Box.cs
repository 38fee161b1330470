using CoreGraphics;

namespace AppKit
{
	public static partial class AppKitExtensions
	{
		/// <summary>
		/// The look of the action boxes of the dashboards: a plain box filled with <paramref name="fillColor"/> (clear by default).
		/// </summary>
		public static void SetActionPanelBoxAttributes(this NSBox box, NSColor fillColor = null)
		{
			box.BoxType = NSBoxType.Custom;
			box.FillColor = fillColor ?? NSColor.Clear;
			box.BorderColor = NSColor.Clear;
			box.ContentViewMargins = new CGSize(0, 0);
		}
	}
}
