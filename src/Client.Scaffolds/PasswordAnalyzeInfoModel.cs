namespace Client.Scaffolds
{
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

		[Export("qualityScore")]
		public int QualityScore => this.PasswordAnalyzeInfo.QualityScore;
	}
}
