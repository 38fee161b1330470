using CoreGraphics;

namespace AppKit
{
	public static partial class AppKitExtensions
	{
		/// <summary>Makes <paramref name="box"/> the client's plain box: custom drawn, a line border, no title, no margins.</summary>
		public static void CreateRdmBoxWithoutTitle(this NSBox box)
		{
			box.BoxType = NSBoxType.Custom;
			box.BorderType = NSBorderType.LineBorder;
			box.TitlePosition = NSTitlePosition.NoTitle;
			box.Title = string.Empty;
			box.ContentViewMargins = new CGSize(0, 0);
		}

		/// <summary>A modal session answered "continue": the session is still running.</summary>
		public static bool CanContinue(this NSRunResponse response)
		{
			return response == NSRunResponse.Continues;
		}
	}
}
