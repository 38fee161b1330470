namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Xml.Serialization;

	public enum SaveDataRowResult
	{
		Success,
		Created,
		Inserted,
		Modified,
		Updated,
		Error,
		Fail,
		GeneralFailure,
		Added,
		Edited,
		Failed,
	}

	[Flags]
	public enum SaveUserElement
	{
		None = 0,
		Password = 1,
		Role = 2,
		All = Password | Role,
	}

	public enum UserEntityPasswordFormat
	{
		Legacy,
		Advanced,
	}

	// One saved version of an entry in the history of the data source.
	[Serializable]
	public class ConnectionHistoryEntity
	{
		public Guid ConnectionID { get; set; }

		public Guid ID { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedUsername { get; set; }

		public string Name { get; set; }

		public bool SharedTemplate { get; set; }
	}

	[Serializable]
	public class ConnectionLogEntity
	{
		public string ClosePrompt { get; set; }

		public string Comment { get; set; }

		public Guid? ConnectionID { get; set; }

		public string ConnectionName { get; set; }

		public string ConnectionUsername { get; set; }

		public DateTime? EndDateTime { get; set; }

		public string LoggedUserName { get; set; }

		public string MachineName { get; set; }

		public string Prompt { get; set; }

		public DateTime? StartDateTime { get; set; }

		public string Username { get; set; }
	}

	[Serializable]
	public class DataSourceSettingHistoryEntity
	{
		public string Data { get; set; }

		public bool EventProcessed { get; set; }

		public int ID { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedLoggedUserName { get; set; }

		public string ModifiedUserName { get; set; }
	}

	[Serializable]
	public class GroupInfoEntity
	{
		// What the user may do in the group, as the user screens show it (SecurityGroupService fills them).
		public bool Add { get; set; }

		public bool Delete { get; set; }

		public bool Edit { get; set; }

		public bool View { get; set; }

		public string Description { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public string Name { get; set; }
	}

	// A user of the data source and whether a license of a given serial is assigned to the user.
	[Serializable]
	public class LicenseAssignmentEntity
	{
		public bool HasActiveLicenseForSameProduct { get; set; }

		public bool IsMember { get; set; }

		public string Serial { get; set; }

		public string UserName { get; set; }
	}

	// What the Duo two-factor prompt gives back to the login of a Devolutions Server source.
	public class RDMSLoginInfo
	{
	}

	[Serializable]
	public class RepositoryEntity
	{
		public string Description { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public string IDString
		{
			get { return this.ID.ToString(); }
		}

		/// <summary>The vault may be used while the data source is offline.</summary>
		public bool IsAllowedOffline { get; set; }

		public string Name { get; set; }
	}

	[Serializable]
	public class RoleEntity
	{
		/// <summary>The key the security part of the source knows the role by: its ID.</summary>
		public string Key
		{
			get { return this.UserSecurity != null ? this.UserSecurity.ID.ToString() : string.Empty; }
		}

		public UserAccountEntity UserAccount { get; set; } = new UserAccountEntity();

		public UserSecurityEntity UserSecurity { get; set; } = new UserSecurityEntity();
	}

	// A user of the data source and whether the user is a member of a given role.
	[Serializable]
	public class RoleAssignment
	{
		public bool IsAdministrator { get; set; }

		public bool IsMember { get; set; }

		public string UserName { get; set; }
	}

	[Serializable]
	public class SubscriptionEntity
	{
		public EventSubscriptionType EventSubscriptionType { get; set; }

		public string Filter { get; set; }

		public Guid? FilterID { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public bool IsActive { get; set; }

		public bool IsAdd { get; set; }

		public bool IsDelete { get; set; }

		public bool IsEdit { get; set; }

		public SaveMode SaveMode { get; set; }

		public Guid UserID { get; set; }
	}

	[Serializable]
	public class TodoEntity
	{
		public Guid? AssignedToUserID { get; set; }

		public DateTime? ClosedDate { get; set; }

		public string Comment { get; set; }

		public Guid? ConnectionID { get; set; }

		public DateTime CreationDate { get; set; } = DateTime.UtcNow;

		public string CustomField1 { get; set; }

		public string CustomField2 { get; set; }

		public string CustomField3 { get; set; }

		public string Data { get; set; }

		public DateTime? DueDate { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public bool IsPrivate { get; set; }

		public string Name { get; set; }

		public int? Priority { get; set; }

		public int? Status { get; set; }

		public TodoStatus StatusValue
		{
			get { return this.Status.HasValue ? (TodoStatus)this.Status.Value : TodoStatus.NotSpecified; }
			set { this.Status = (int)value; }
		}

		public void FromDataRow(DataRow row)
		{
			this.ID = ReadGuid(row, "ID") ?? Guid.Empty;
			this.ConnectionID = ReadGuid(row, "ConnectionID");
			this.AssignedToUserID = ReadGuid(row, "AssignedToUserID");
			this.DueDate = ReadDate(row, "DueDate");
			this.ClosedDate = ReadDate(row, "ClosedDate");
			this.CreationDate = ReadDate(row, "CreationDate") ?? DateTime.MinValue;
			this.Name = ReadString(row, "Name");
			this.Data = ReadString(row, "Data");
			this.Comment = ReadString(row, "Comment");
			this.CustomField1 = ReadString(row, "CustomField1");
			this.CustomField2 = ReadString(row, "CustomField2");
			this.CustomField3 = ReadString(row, "CustomField3");
			var priority = ReadValue(row, "Priority");
			this.Priority = priority == null ? (int?)null : Convert.ToInt32(priority);
			var status = ReadValue(row, "Status");
			this.Status = status == null ? (int?)null : Convert.ToInt32(status);
			var isPrivate = ReadValue(row, "IsPrivate");
			this.IsPrivate = isPrivate != null && Convert.ToBoolean(isPrivate);
		}

		private static object ReadValue(DataRow row, string column)
		{
			if (!row.Table.Columns.Contains(column) || row.IsNull(column))
			{
				return null;
			}

			return row[column];
		}

		private static string ReadString(DataRow row, string column)
		{
			return ReadValue(row, column)?.ToString();
		}

		private static Guid? ReadGuid(DataRow row, string column)
		{
			var value = ReadValue(row, column);
			if (value is Guid)
			{
				return (Guid)value;
			}

			Guid result;
			return value != null && Guid.TryParse(value.ToString(), out result) ? result : (Guid?)null;
		}

		private static DateTime? ReadDate(DataRow row, string column)
		{
			var value = ReadValue(row, column);
			return value == null ? (DateTime?)null : Convert.ToDateTime(value);
		}
	}

	[Serializable]
	public class UserAccountEntity
	{
		public string Email { get; set; }

		public string FullName { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public bool IsChangePasswordAllowed { get; set; } = true;
	}

	[Serializable]
	public class UserEntity
	{
		public UserAccountEntity UserAccount { get; set; } = new UserAccountEntity();

		public UserProfileEntity UserProfile { get; set; } = new UserProfileEntity();

		public UserSecurityEntity UserSecurity { get; set; } = new UserSecurityEntity();
	}

	[Serializable]
	public class UserProfileEntity
	{
		public string Address { get; set; }

		public string CellPhone { get; set; }

		public string CompanyName { get; set; }

		public string CountryName { get; set; }

		public string Fax { get; set; }

		public string FirstName { get; set; }

		public string GravatarEmail { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public string LastName { get; set; }

		public string Phone { get; set; }

		public string State { get; set; }

		public string Workphone { get; set; }
	}

	[Serializable]
	public class UserSecurityEntity
	{
		/// <summary>How the user authenticates on the server; none until the user's type is set.</summary>
		public ServerUserType? AuthenticationType { get; set; }

		private List<RepositoryEntity> repositories = new List<RepositoryEntity>();

		public bool CanAdd { get; set; }

		public bool CanDelete { get; set; }

		public bool CanEdit { get; set; }

		// The custom security settings, as XML.
		public string CustomSecurity { get; set; }

		public DefaultBoolean DeleteSQLLogin { get; set; }

		public Guid ID { get; set; } = Guid.NewGuid();

		public bool IsAdministrator { get; set; }

		public bool IsServerUserTypeAssumed { get; set; }

		public string LoginEmail { get; set; }

		public string Name { get; set; }

		public ServerUserType ServerUserType { get; set; }

		public CustomSecurity GetCustomSecurityObject()
		{
			if (string.IsNullOrEmpty(this.CustomSecurity))
			{
				return null;
			}

			try
			{
				using (var reader = new StringReader(this.CustomSecurity))
				{
					return (CustomSecurity)new XmlSerializer(typeof(CustomSecurity)).Deserialize(reader);
				}
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		public RepositoryEntity[] GetRepositories()
		{
			return this.repositories.ToArray();
		}

		public void SaveRepositories(IEnumerable<RepositoryEntity> repositories)
		{
			this.repositories = new List<RepositoryEntity>(repositories ?? new RepositoryEntity[0]);
		}
	}
}
