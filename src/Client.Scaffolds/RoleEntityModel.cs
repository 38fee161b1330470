namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class RoleEntityModel : ObservableModel
	{
		public RoleEntityModel(RoleEntity roleEntity)
		{
			this.RoleEntity = roleEntity ?? new RoleEntity();
		}

		public RoleEntity RoleEntity { get; private set; }

		public UserSecurityEntity UserSecurity
		{
			get { return this.RoleEntity.UserSecurity; }
		}

		[Export("Name")]
		public string Name
		{
			get { return this.RoleEntity.UserSecurity.Name ?? string.Empty; }
			set { this.Change(nameof(this.Name), () => this.RoleEntity.UserSecurity.Name = value); }
		}
	}
}
