namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class UserSecurityModel : ObservableModel
	{
		public UserSecurityModel(UserSecurityEntity userSecurityEntity)
		{
			this.UserSecurityEntity = userSecurityEntity ?? new UserSecurityEntity();
		}

		public UserSecurityEntity UserSecurityEntity { get; private set; }

		public Guid ID
		{
			get { return this.UserSecurityEntity.ID; }
		}

		public bool IsServerUserTypeAssumed
		{
			get { return this.UserSecurityEntity.IsServerUserTypeAssumed; }
		}

		[Export("Name")]
		public string Name
		{
			get { return this.UserSecurityEntity.Name ?? string.Empty; }
			set { this.Change(nameof(this.Name), () => this.UserSecurityEntity.Name = value); }
		}

		[Export("IsAdministrator")]
		public bool IsAdministrator
		{
			get { return this.UserSecurityEntity.IsAdministrator; }
			set { this.Change(nameof(this.IsAdministrator), () => this.UserSecurityEntity.IsAdministrator = value); }
		}

		[Export("CanAdd")]
		public bool CanAdd
		{
			get { return this.UserSecurityEntity.CanAdd; }
			set { this.Change(nameof(this.CanAdd), () => this.UserSecurityEntity.CanAdd = value); }
		}

		[Export("CanEdit")]
		public bool CanEdit
		{
			get { return this.UserSecurityEntity.CanEdit; }
			set { this.Change(nameof(this.CanEdit), () => this.UserSecurityEntity.CanEdit = value); }
		}

		[Export("CanDelete")]
		public bool CanDelete
		{
			get { return this.UserSecurityEntity.CanDelete; }
			set { this.Change(nameof(this.CanDelete), () => this.UserSecurityEntity.CanDelete = value); }
		}

		[Export("CustomSecurity")]
		public string CustomSecurity
		{
			get { return this.UserSecurityEntity.CustomSecurity; }
			set { this.Change(nameof(this.CustomSecurity), () => this.UserSecurityEntity.CustomSecurity = value); }
		}
	}
}
