namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class PasswordHistoryModel : ObservableModel
	{
		private bool isRevealed;

		public PasswordHistoryModel(PasswordHistory passwordHistory)
		{
			this.PasswordHistory = passwordHistory ?? new PasswordHistory();
		}

		public PasswordHistory PasswordHistory { get; private set; }

		public string Password => this.PasswordHistory.Password;

		[Export("Comment")]
		public string Comment => this.PasswordHistory.Comment;

		[Export("ModifiedBy")]
		public string ModifiedBy => this.PasswordHistory.ModifiedBy;

		[Export("ModifiedDateTime")]
		public NSDate ModifiedDateTime => (NSDate)DateTime.SpecifyKind(this.PasswordHistory.ModifiedDateTime, DateTimeKind.Utc);

		/// <summary>The password shows in clear while true.</summary>
		[Export("IsRevealed")]
		public bool IsRevealed
		{
			get { return this.isRevealed; }
			set { this.Change(nameof(this.IsRevealed), () => this.isRevealed = value); }
		}
	}
}
