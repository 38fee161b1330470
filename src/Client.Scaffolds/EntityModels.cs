namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class ConnectionHistoryEntityModel : ObservableModel
	{
		public ConnectionHistoryEntityModel(ConnectionHistoryEntity entity)
		{
			this.Entity = entity ?? new ConnectionHistoryEntity();
		}

		public ConnectionHistoryEntity Entity { get; private set; }

		public Guid ConnectionID => this.Entity.ConnectionID;

		public Guid ID => this.Entity.ID;

		[Export("ModifiedDate")]
		public DateTime ModifiedDate => this.Entity.ModifiedDate;

		[Export("ModifiedUsername")]
		public string ModifiedUsername => this.Entity.ModifiedUsername;

		[Export("Name")]
		public string Name => this.Entity.Name;

		public bool SharedTemplate => this.Entity.SharedTemplate;
	}

	public class LicenseAssignmentEntityModel : ObservableModel
	{
		public LicenseAssignmentEntityModel(LicenseAssignmentEntity entity)
		{
			this.Entity = entity ?? new LicenseAssignmentEntity();
		}

		public LicenseAssignmentEntity Entity { get; private set; }

		[Export("IsMember")]
		[Export("isMember")]
		public bool IsMember
		{
			get { return this.Entity.IsMember; }
			set { this.Change("IsMember", () => this.Entity.IsMember = value); }
		}

		[Export("UserName")]
		public string UserName => this.Entity.UserName;
	}

	public class RoleAssignmentModel : ObservableModel
	{
		public RoleAssignmentModel(RoleAssignment roleAssignment)
		{
			this.RoleAssignment = roleAssignment ?? new RoleAssignment();
		}

		public RoleAssignment RoleAssignment { get; private set; }

		[Export("IsAdministrator")]
		public bool IsAdministrator => this.RoleAssignment.IsAdministrator;

		[Export("IsMember")]
		[Export("isMember")]
		public bool IsMember
		{
			get { return this.RoleAssignment.IsMember; }
			set { this.Change("IsMember", () => this.RoleAssignment.IsMember = value); }
		}

		[Export("UserName")]
		public string UserName => this.RoleAssignment.UserName;
	}

	public class GroupInfoEntityModel : ObservableModel
	{
		public GroupInfoEntityModel(GroupInfoEntity groupInfoEntity)
		{
			this.GroupInfoEntity = groupInfoEntity ?? new GroupInfoEntity();
		}

		public GroupInfoEntity GroupInfoEntity { get; private set; }

		[Export("Name")]
		public string Name
		{
			get { return this.GroupInfoEntity.Name; }
			set { this.Change("Name", () => this.GroupInfoEntity.Name = value); }
		}

		[Export("Description")]
		public string Description
		{
			get { return this.GroupInfoEntity.Description; }
			set { this.Change("Description", () => this.GroupInfoEntity.Description = value); }
		}
	}

	public class RepositoryEntityModel : ObservableModel
	{
		public RepositoryEntityModel(RepositoryEntity repository)
		{
			this.Repository = repository ?? new RepositoryEntity();
		}

		public RepositoryEntity Repository { get; private set; }

		public string ID => this.Repository.IDString;

		[Export("Name")]
		public string Name
		{
			get { return this.Repository.Name; }
			set { this.Change("Name", () => this.Repository.Name = value); }
		}

		[Export("Description")]
		public string Description
		{
			get { return this.Repository.Description; }
			set { this.Change("Description", () => this.Repository.Description = value); }
		}
	}
}
