namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class OptionModel
	{
		private ApplicationCloseOptionModel applicationClose;

		/// <summary>The options of the application close page (confirm exit, the checks of the opened and checked out entries).</summary>
		[Export("ApplicationClose")]
		public ApplicationCloseOptionModel ApplicationClose
		{
			get { return this.applicationClose ?? (this.applicationClose = new ApplicationCloseOptionModel(this.Options)); }
		}
	}

	public class ApplicationCloseOptionModel : ObservableModel
	{
		public ApplicationCloseOptionModel(Options options)
		{
			this.Options = options;
		}

		public Options Options { get; private set; }

		[Export("ConfirmExit")]
		public bool ConfirmExit
		{
			get { return this.Options.ConfirmExit; }
			set { this.Change("ConfirmExit", () => this.Options.ConfirmExit = value); }
		}

		[Export("CheckOpenedConnection")]
		public bool CheckOpenedConnection
		{
			get { return this.Options.CheckOpenedConnectionOnClose; }
			set { this.Change("CheckOpenedConnection", () => this.Options.CheckOpenedConnectionOnClose = value); }
		}

		[Export("VerifyCheckedOut")]
		public bool VerifyCheckedOut
		{
			get { return this.Options.CheckCheckedOutConnectionOnClose; }
			set { this.Change("VerifyCheckedOut", () => this.Options.CheckCheckedOutConnectionOnClose = value); }
		}
	}
}
