using System.Net;
using System.Text;
using DiffPlex;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;

namespace Daldevel.RemoteDesktopManager
{
	public static class DiffPlexHelper
	{
		public static string GenerateDiffHtml(string oldTitle, string oldText, string newTitle, string newText, string css)
		{
			var builder = new SideBySideDiffBuilder(new Differ());
			var model = builder.BuildDiffModel(oldText ?? string.Empty, newText ?? string.Empty);

			var html = new StringBuilder();
			html.AppendLine("<!DOCTYPE html>");
			html.AppendLine("<html><head><meta charset=\"utf-8\" />");
			if (!string.IsNullOrEmpty(css))
			{
				html.Append("<style type=\"text/css\">").Append(css).AppendLine("</style>");
			}
			html.AppendLine("</head><body>");
			html.AppendLine("<table class=\"diffTable\">");
			html.Append("<tr><th colspan=\"2\" class=\"diffTitle\">").Append(Encode(oldTitle))
				.Append("</th><th colspan=\"2\" class=\"diffTitle\">").Append(Encode(newTitle)).AppendLine("</th></tr>");

			for (int i = 0; i < model.OldText.Lines.Count || i < model.NewText.Lines.Count; i++)
			{
				html.Append("<tr>");
				AppendLine(html, i < model.OldText.Lines.Count ? model.OldText.Lines[i] : null);
				AppendLine(html, i < model.NewText.Lines.Count ? model.NewText.Lines[i] : null);
				html.AppendLine("</tr>");
			}

			html.AppendLine("</table>");
			html.AppendLine("</body></html>");
			return html.ToString();
		}

		private static void AppendLine(StringBuilder html, DiffPiece line)
		{
			if (line == null)
			{
				html.Append("<td class=\"lineNumber\"></td><td class=\"line imaginaryLine\"></td>");
				return;
			}

			html.Append("<td class=\"lineNumber\">").Append(line.Position.HasValue ? line.Position.Value.ToString() : string.Empty).Append("</td>");
			html.Append("<td class=\"line ").Append(GetCssClass(line.Type)).Append("\">");

			if (line.Type == ChangeType.Modified && line.SubPieces.Count > 0)
			{
				foreach (var piece in line.SubPieces)
				{
					if (piece.Type == ChangeType.Imaginary)
						continue;

					html.Append("<span class=\"piece ").Append(GetCssClass(piece.Type)).Append("\">")
						.Append(Encode(piece.Text)).Append("</span>");
				}
			}
			else
			{
				html.Append(Encode(line.Text));
			}

			html.Append("</td>");
		}

		private static string GetCssClass(ChangeType type)
		{
			switch (type)
			{
				case ChangeType.Deleted:
					return "deletedLine";
				case ChangeType.Inserted:
					return "insertedLine";
				case ChangeType.Modified:
					return "modifiedLine";
				case ChangeType.Imaginary:
					return "imaginaryLine";
				default:
					return "unchangedLine";
			}
		}

		private static string Encode(string text)
		{
			return string.IsNullOrEmpty(text) ? string.Empty : WebUtility.HtmlEncode(text).Replace(" ", "&nbsp;").Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
		}
	}
}
