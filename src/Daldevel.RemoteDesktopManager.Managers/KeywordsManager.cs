using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A tag, and whether the entry being edited has it.
	/// </summary>
	public class Keyword
	{
		public Keyword(string value, bool enabled)
		{
			Value = value;
			Enabled = enabled;
		}

		public string Value { get; set; }

		public bool Enabled { get; set; }

		public override string ToString()
		{
			return Value;
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class KeywordsManager
	{
		/// <summary>
		/// The tags a keyword text holds.
		/// </summary>
		public static Keyword[] GetKeywords(string currentKeywords)
		{
			return Parse(currentKeywords).Select(k => new Keyword(k, true)).ToArray();
		}

		/// <summary>
		/// The tags of the entries, with those of the keyword text first; a tag is enabled when the text holds it.
		/// </summary>
		public static SortableBindingList<Keyword> GetKeywords(string currentKeywords, Connection[] connections)
		{
			var current = Parse(currentKeywords);
			var all = current.Concat((connections ?? new Connection[0])
					.Where(c => c != null && c.MetaInformation != null)
					.SelectMany(c => Parse(c.MetaInformation.Keywords)))
				.Distinct(StringComparer.OrdinalIgnoreCase);

			var list = new SortableBindingList<Keyword>();

			foreach (var value in all)
			{
				list.Add(new Keyword(value, current.Contains(value, StringComparer.OrdinalIgnoreCase)));
			}

			return list;
		}

		private static List<string> Parse(string keywords)
		{
			var result = new List<string>();

			if (string.IsNullOrWhiteSpace(keywords))
			{
				return result;
			}

			var word = new StringBuilder();
			var quoted = false;

			foreach (var c in keywords)
			{
				if (c == '"')
				{
					quoted = !quoted;
				}
				else if (!quoted && (c == ' ' || c == ';' || c == ','))
				{
					Add(result, word);
				}
				else
				{
					word.Append(c);
				}
			}

			Add(result, word);
			return result;
		}

		private static void Add(List<string> result, StringBuilder word)
		{
			var value = word.ToString().Trim();
			word.Clear();

			if (value.Length > 0 && !result.Contains(value, StringComparer.OrdinalIgnoreCase))
			{
				result.Add(value);
			}
		}
	}
}
