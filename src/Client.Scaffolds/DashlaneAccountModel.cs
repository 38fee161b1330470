namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
	using Foundation;

	public class DashlaneAccountModel : ObservableModel
	{
		public DashlaneAccountModel(DashlaneAccount dashlaneAccount)
		{
			this.DashlaneAccount = dashlaneAccount ?? new DashlaneAccount();
		}

		public DashlaneAccount DashlaneAccount { get; private set; }

		[Export("Name")]
		public string Name => this.DashlaneAccount.Name;

		[Export("Url")]
		public string Url => this.DashlaneAccount.Url;

		[Export("Login")]
		public string Login => this.DashlaneAccount.Login;

		[Export("Note")]
		public string Note => this.DashlaneAccount.Note;
	}
}
