namespace Client.Scaffolds
{
	using System.Globalization;
	using Foundation;

	public class LanguageModel : NSObject
	{
		public LanguageModel(string cultureName)
		{
			this.CultureName = cultureName ?? string.Empty;
		}

		/// <summary>The culture name ("fr", "de-DE"); empty for the language of the system.</summary>
		[Export("CultureName")]
		public string CultureName { get; private set; }

		/// <summary>The name of the language in that language; the culture name when it is unknown.</summary>
		[Export("DisplayName")]
		public string DisplayName
		{
			get
			{
				if (string.IsNullOrWhiteSpace(this.CultureName))
				{
					return string.Empty;
				}

				try
				{
					return CultureInfo.GetCultureInfo(this.CultureName.Trim()).NativeName;
				}
				catch (CultureNotFoundException)
				{
					return this.CultureName;
				}
			}
		}

		public override bool Equals(object obj)
		{
			return obj is LanguageModel other && string.Equals(other.CultureName, this.CultureName, System.StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return this.CultureName.ToLowerInvariant().GetHashCode();
		}
	}
}
