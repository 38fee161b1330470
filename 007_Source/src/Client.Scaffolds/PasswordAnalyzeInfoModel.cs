namespace Client.Scaffolds
{
	using Client.Controls;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class PasswordAnalyzeInfoModel : ObservableModel
	{
		public PasswordAnalyzeInfoModel(PasswordAnalyzeInfo passwordAnalyzeInfo)
		{
			this.PasswordAnalyzeInfo = passwordAnalyzeInfo;
		}

		public PasswordAnalyzeInfo PasswordAnalyzeInfo { get; private set; }

		[Export("name")]
		public string Name => this.PasswordAnalyzeInfo.Connection.Name;

		[Export("group")]
		public string Group => this.PasswordAnalyzeInfo.Connection.Group;

		[Export("isPasswordEmpty")]
		public bool IsPasswordEmpty => this.PasswordAnalyzeInfo.IsPasswordEmpty;

		[Export("isForbidden")]
		public bool IsForbidden => this.PasswordAnalyzeInfo.IsForbidden;

		/// <summary>0 (none, or forbidden) to 4 (very strong), as the password quality view shows it.</summary>
		[Export("qualityScore")]
		public int QualityScore => this.PasswordAnalyzeInfo.IsForbidden ? 0 : PasswordQualityView.Evaluate(this.PasswordAnalyzeInfo.Password);
	}
}
