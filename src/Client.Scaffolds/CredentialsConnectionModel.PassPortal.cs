namespace Client.Scaffolds
{
	using Foundation;

	public partial class CredentialsConnectionModel
	{
		/// <summary>
		/// True when the entry keeps one chosen Passportal password instead of prompting with the list at open time.
		/// </summary>
		[Export("PassPortalPromptWithNoPasswordList")]
		[Export("passPortalPromptWithNoPasswordList")]
		public bool PassPortalPromptWithNoPasswordList
		{
			get { return !this.PassPortalPromptWithPasswordList; }
			set { this.PassPortalPromptWithPasswordList = !value; }
		}
	}
}
