// Stands in for MarkdownSharp (Markdown to HTML), which no registry serves: hands the work on to the Markdig package.
// (It sits in this stub project because the main project file can't reference a new one yet.)
namespace MarkdownSharp
{
	public class Markdown
	{
		/// <summary>The HTML of the markdown text.</summary>
		public string Transform(string text)
		{
			return Markdig.Markdown.ToHtml(text ?? string.Empty);
		}
	}
}
