// Stands in for the whitespace helper of Daldevel.Utils' string extensions: runs of white space become one space.
using System.Text;

namespace Daldevel.Utils
{
	public static class StringWhitespaceExtensions
	{
		/// <summary>The text with each run of white space (spaces, tabs, line breaks) made a single space.</summary>
		public static string ReduceWhitespace(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			var builder = new StringBuilder(value.Length);
			var inWhitespace = false;
			foreach (var c in value)
			{
				if (char.IsWhiteSpace(c))
				{
					if (!inWhitespace)
					{
						builder.Append(' ');
					}

					inWhitespace = true;
				}
				else
				{
					builder.Append(c);
					inWhitespace = false;
				}
			}

			return builder.ToString();
		}
	}
}
