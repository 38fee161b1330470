using System.Globalization;
using System.Text;
using Foundation;

namespace AppKit
{
	public static partial class AppKitExtensions
	{
		/// <summary>
		/// The text of an RTF document (\'hh read as Latin-1) ("{\rtf1...}") without its markup, or the string itself when it is not RTF.
		/// </summary>
		public static NSAttributedString ToNSAttributedString(this string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return new NSAttributedString(string.Empty);
			}

			return new NSAttributedString(text.TrimStart().StartsWith(@"{\rtf", System.StringComparison.Ordinal) ? RtfToPlainText(text) : text);
		}

		private static string RtfToPlainText(string rtf)
		{
			var result = new StringBuilder();
			var skipDepth = -1;
			var depth = 0;
			var skipChars = 0;
			var i = 0;

			while (i < rtf.Length)
			{
				var c = rtf[i];

				if (c == '{')
				{
					depth++;
					i++;
					continue;
				}

				if (c == '}')
				{
					if (depth == skipDepth)
					{
						skipDepth = -1;
					}

					depth--;
					i++;
					continue;
				}

				if (c == '\\' && i + 1 < rtf.Length)
				{
					var next = rtf[i + 1];

					if (next == '\\' || next == '{' || next == '}')
					{
						Append(result, next, skipDepth);
						i += 2;
						continue;
					}

					if (next == '\'' && i + 3 < rtf.Length)
					{
						int code;
						if (int.TryParse(rtf.Substring(i + 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							if (skipChars > 0 && skipDepth < 0)
							{
								skipChars--;
							}
							else
							{
								Append(result, (char)code, skipDepth);
							}
						}

						i += 4;
						continue;
					}

					if (next == '*')
					{
						// an ignorable destination: skip the whole group
						if (skipDepth < 0)
						{
							skipDepth = depth;
						}

						i += 2;
						continue;
					}

					// a control word: letters, an optional signed number, an optional space
					var start = i + 1;
					var j = start;
					while (j < rtf.Length && char.IsLetter(rtf[j]))
					{
						j++;
					}

					var word = rtf.Substring(start, j - start);
					var numberStart = j;
					if (j < rtf.Length && rtf[j] == '-')
					{
						j++;
					}

					while (j < rtf.Length && char.IsDigit(rtf[j]))
					{
						j++;
					}

					int number;
					var hasNumber = int.TryParse(rtf.Substring(numberStart, j - numberStart), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number);
					if (j < rtf.Length && rtf[j] == ' ')
					{
						j++;
					}

					i = j == start ? start + 1 : j;

					switch (word)
					{
						case "par":
						case "line":
							Append(result, '\n', skipDepth);
							break;
						case "tab":
							Append(result, '\t', skipDepth);
							break;
						case "u":
							if (hasNumber)
							{
								Append(result, (char)(short)number, skipDepth);
								skipChars = 1;
							}

							break;
						case "fonttbl":
						case "colortbl":
						case "stylesheet":
						case "info":
						case "pict":
							if (skipDepth < 0)
							{
								skipDepth = depth;
							}

							break;
					}

					continue;
				}

				if (c != '\r' && c != '\n')
				{
					if (skipChars > 0 && skipDepth < 0)
					{
						skipChars--;
					}
					else
					{
						Append(result, c, skipDepth);
					}
				}

				i++;
			}

			return result.ToString().TrimEnd('\n');
		}

		private static void Append(StringBuilder result, char c, int skipDepth)
		{
			if (skipDepth < 0)
			{
				result.Append(c);
			}
		}
	}
}
