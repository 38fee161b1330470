namespace Client.Scaffolds
{
	using Foundation;

	public partial class OptionModel
	{
		/// <summary>The language of the program (takes effect when it starts again).</summary>
		[Export("Language")]
		public LanguageModel Language
		{
			get { return new LanguageModel(this.Options.Language); }
			set { this.Change("Language", () => this.Options.Language = value != null ? value.CultureName : string.Empty); }
		}

		[Export("TabMaxWidth")]
		public int TabMaxWidth
		{
			get { return this.Options.TabMaxWidth; }
			set { this.Change("TabMaxWidth", () => this.Options.TabMaxWidth = value); }
		}

		[Export("BoldSelectedTab")]
		public bool BoldSelectedTab
		{
			get { return this.Options.BoldSelectedTab; }
			set { this.Change("BoldSelectedTab", () => this.Options.BoldSelectedTab = value); }
		}
	}
}
