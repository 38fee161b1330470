using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public static class MarkdownHelper
	{
		/// <summary>The text of the resource embedded in the program under this name; empty when there is none.</summary>
		public static string GetResourceContent(string resourceName)
		{
			return ManifestManager.GetText(resourceName);
		}

		/// <summary>A whole HTML page: the style sheet in its head, the markdown made HTML in its body.</summary>
		public static string GenerateMarkdown(string markdown, string styleSheet)
		{
			var body = new MarkdownSharp.Markdown().Transform(markdown ?? string.Empty);

			return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><style>"
				+ (styleSheet ?? string.Empty).Replace("</style", "<\\/style")
				+ "</style></head><body>"
				+ body
				+ "</body></html>";
		}
	}
}
