namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class RepositoryWrapper : ObservableModel
	{
		private bool _isAllowed;

		public RepositoryWrapper(RepositoryEntity repository)
		{
			this.Repository = new RepositoryEntityModel(repository);
		}

		public RepositoryEntityModel Repository { get; private set; }

		[Export("Name")]
		public string Name
		{
			get { return this.Repository.Name; }
		}

		[Export("IsAllowed")]
		public bool IsAllowed
		{
			get { return _isAllowed; }
			set { this.Change("IsAllowed", () => _isAllowed = value); }
		}
	}
}
