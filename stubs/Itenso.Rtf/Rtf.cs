// Stands in for Itenso.Rtf: the parser checks the RTF structure and keeps the text; the text converter hands it on
// to RtfPipe (RTF to HTML) and turns that HTML into plain text.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Itenso.Rtf
{
	/// <summary>The root group of a parsed RTF document.</summary>
	public interface IRtfGroup
	{
		string Rtf { get; }
	}

	public interface IRtfSource
	{
		string Text { get; }
	}

	public interface IRtfParserListener
	{
		void ParseSuccess(IRtfGroup root);
	}

	public interface IRtfInterpreterListener
	{
		void Interpret(IRtfGroup root);
	}

	public class RtfStructureException : Exception
	{
		public RtfStructureException(string message)
			: base(message)
		{
		}
	}

	internal class RtfGroup : IRtfGroup
	{
		public RtfGroup(string rtf)
		{
			Rtf = rtf;
		}

		public string Rtf { get; private set; }
	}
}

namespace Itenso.Rtf.Support
{
	public class RtfSource : IRtfSource
	{
		public RtfSource(string text)
		{
			Text = text ?? string.Empty;
		}

		public string Text { get; private set; }
	}

	public static class RtfInterpreterTool
	{
		public static void Interpret(IRtfGroup rtfDocument, params IRtfInterpreterListener[] listeners)
		{
			if (rtfDocument == null)
				throw new ArgumentNullException(nameof(rtfDocument));

			foreach (var listener in listeners ?? new IRtfInterpreterListener[0])
				listener?.Interpret(rtfDocument);
		}
	}
}

namespace Itenso.Rtf.Parser
{
	public class RtfParserListenerStructureBuilder : IRtfParserListener
	{
		public IRtfGroup StructureRoot { get; private set; }

		public void ParseSuccess(IRtfGroup root)
		{
			StructureRoot = root;
		}
	}

	public class RtfParser
	{
		private readonly IRtfParserListener[] listeners;

		public RtfParser(params IRtfParserListener[] listeners)
		{
			this.listeners = listeners ?? new IRtfParserListener[0];
		}

		public bool IgnoreContentAfterRootGroup { get; set; }

		// The text must be one group opened by {\rtf with balanced braces (escaped braces excepted).
		public void Parse(IRtfSource source)
		{
			var text = source.Text.TrimStart();
			if (!text.StartsWith(@"{\rtf", StringComparison.Ordinal))
				throw new RtfStructureException("missing RTF header");

			var depth = 0;
			var end = -1;
			for (var i = 0; i < text.Length && end < 0; i++)
			{
				var c = text[i];
				if (c == '\\')
					i++;
				else if (c == '{')
					depth++;
				else if (c == '}' && --depth == 0)
					end = i;
			}

			if (end < 0)
				throw new RtfStructureException("unbalanced groups");

			if (!IgnoreContentAfterRootGroup && text.Substring(end + 1).Trim().Length > 0)
				throw new RtfStructureException("content after the root group");

			var root = new RtfGroup(text.Substring(0, end + 1));
			foreach (var listener in listeners)
				listener?.ParseSuccess(root);
		}
	}
}

namespace Itenso.Rtf.Converter.Text
{
	public class RtfTextConvertSettings
	{
		public bool IsShowHiddenText { get; set; }
	}

	public class RtfTextConverter : IRtfInterpreterListener
	{
		private readonly RtfTextConvertSettings settings;

		public RtfTextConverter(RtfTextConvertSettings settings)
		{
			this.settings = settings ?? new RtfTextConvertSettings();
		}

		public string PlainText { get; private set; } = string.Empty;

		public void Interpret(IRtfGroup root)
		{
			PlainText = HtmlToText(RtfPipe.Rtf.ToHtml(root.Rtf));
		}

		// Paragraphs and line breaks become new lines; the tags go; the entities are decoded.
		private static string HtmlToText(string html)
		{
			var text = Regex.Replace(html, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</(p|div|li|tr|h[1-6])>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]*>", string.Empty);
			text = WebUtility.HtmlDecode(text).Replace("\u00a0", " ");
			return text.TrimEnd('\n').Replace("\n", Environment.NewLine);
		}
	}
}
