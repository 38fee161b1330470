namespace RemoteDesktopManager.AddOn
{
	using System.Text;

	public class ProcessArgumentBuilder
	{
		private readonly StringBuilder builder = new StringBuilder();

		public ProcessArgumentBuilder(string initialArguments)
		{
			Append(initialArguments);
		}

		// Puts the text between double quotes, escaping the quotes (and the backslashes before them) it holds.
		public static string QuoteString(string value)
		{
			if (value == null)
				value = string.Empty;

			var result = new StringBuilder("\"");
			var backslashes = 0;
			foreach (var c in value)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}

				result.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
				backslashes = 0;
				result.Append(c);
			}

			result.Append('\\', backslashes * 2);
			return result.Append('"').ToString();
		}

		public void AddSwitch(string switchName)
		{
			Append(switchName);
		}

		public void AddSwitchAndValue(string switchName, string value)
		{
			Append(switchName);
			Append(value);
		}

		public void AddValue(string value)
		{
			Append(value);
		}

		public override string ToString()
		{
			return builder.ToString();
		}

		private void Append(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;

			if (builder.Length > 0)
				builder.Append(' ');

			builder.Append(text);
		}
	}
}
