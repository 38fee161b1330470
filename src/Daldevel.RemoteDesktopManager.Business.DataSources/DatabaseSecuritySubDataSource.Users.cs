using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public partial class DatabaseSecuritySubDataSource
	{
		private DatabaseConnectionDataSource Database => Parent as DatabaseConnectionDataSource;

		/// <summary>Updates the row of the user, or inserts it when there is none; the count of rows written.</summary>
		private int Upsert(string table, string keyColumn, object key, IDictionary<string, object> values, IDbTransaction dbTransaction)
		{
			var database = Database;
			var parameters = new List<IDbDataParameter> { database.CreateParameter("@" + keyColumn, key) };
			var assignments = new List<string>();
			foreach (var value in values)
			{
				parameters.Add(database.CreateParameter("@" + value.Key, value.Value));
				assignments.Add(string.Format("[{0}] = @{0}", value.Key));
			}

			var updated = database.ExecuteNonQuery(string.Format("UPDATE [{0}] SET {1} WHERE [{2}] = @{2}", table, string.Join(", ", assignments), keyColumn), dbTransaction, parameters.ToArray());
			if (updated > 0)
			{
				return updated;
			}

			var columns = new List<string>(values.Keys) { keyColumn };
			return database.ExecuteNonQuery(string.Format("INSERT INTO [{0}] ([{1}]) VALUES (@{2})", table, string.Join("], [", columns), string.Join(", @", columns)), dbTransaction, parameters.ToArray());
		}

		protected bool UpsertUserAccount(UserEntity user, IDbTransaction dbTransaction)
		{
			return Upsert("Users", "UserInfoID", user.UserAccount.ID, new Dictionary<string, object>
			{
				{ "Name", user.UserSecurity.Name },
				{ "FullName", user.UserAccount.FullName },
				{ "Email", user.UserAccount.Email },
			}, dbTransaction) > 0;
		}

		protected void UpsertUserSecurity(UserEntity user, IDbTransaction dbTransaction)
		{
			Upsert("UsersSecurity", "UserInfoID", user.UserAccount.ID, new Dictionary<string, object>
			{
				{ "LoginName", user.UserSecurity.Name },
				{ "LoginEmail", user.UserSecurity.LoginEmail },
				{ "IsAdministrator", user.UserSecurity.IsAdministrator },
				{ "CanAdd", user.UserSecurity.CanAdd },
				{ "CanEdit", user.UserSecurity.CanEdit },
				{ "CanDelete", user.UserSecurity.CanDelete },
				{ "ServerUserType", (int)user.UserSecurity.ServerUserType },
				{ "CustomSecurity", user.UserSecurity.CustomSecurity },
			}, dbTransaction);
		}

		protected void UpsertUserProfile(UserEntity user, IDbTransaction dbTransaction)
		{
			var profile = user.UserProfile;
			Upsert("UserProfiles", "UserInfoID", user.UserAccount.ID, new Dictionary<string, object>
			{
				{ "FirstName", profile.FirstName },
				{ "LastName", profile.LastName },
				{ "Address", profile.Address },
				{ "State", profile.State },
				{ "CountryName", profile.CountryName },
				{ "CompanyName", profile.CompanyName },
				{ "Phone", profile.Phone },
				{ "Workphone", profile.Workphone },
				{ "CellPhone", profile.CellPhone },
				{ "Fax", profile.Fax },
				{ "GravatarEmail", profile.GravatarEmail },
			}, dbTransaction);
		}

		/// <summary>
		/// The roles of a user are given from the role editor (UpdateRoleUsers), which names the users of a role; the user
		/// editor's entity carries no role, so saving a user leaves its roles as they are.
		/// </summary>
		protected void SaveUserRoles(UserEntity user, IDbTransaction dbTransaction)
		{
		}

		/// <summary>Makes the user a member of exactly these groups; null leaves the groups as they are.</summary>
		protected bool SaveUserInfoGroups(UserEntity user, Guid[] userGroupInfos, IDbTransaction dbTransaction)
		{
			if (userGroupInfos == null)
			{
				return true;
			}

			var database = Database;
			var userID = database.CreateParameter("@UserInfoID", user.UserAccount.ID);
			database.ExecuteNonQuery("DELETE FROM [UserGroupInfoUser] WHERE [UserInfoID] = @UserInfoID", dbTransaction, userID);
			foreach (var group in userGroupInfos)
			{
				database.ExecuteNonQuery("INSERT INTO [UserGroupInfoUser] ([UserInfoID], [UserGroupInfoID]) VALUES (@UserInfoID, @UserGroupInfoID)", dbTransaction, new[]
				{
					database.CreateParameter("@UserInfoID", user.UserAccount.ID),
					database.CreateParameter("@UserGroupInfoID", group)
				});
			}

			return true;
		}

		/// <summary>Gives the user access to exactly the vaults of its security entity.</summary>
		protected SaveDataRowResult SaveUserRepository(UserEntity user)
		{
			var database = Database;
			using (var dbConnection = database.CreateDbConnection())
			{
				database.OpenConnection(dbConnection);
				using (var dbTransaction = dbConnection.BeginTransaction())
				{
					try
					{
						database.ExecuteNonQuery("DELETE FROM [UserRepository] WHERE [UserInfoID] = @UserInfoID", dbTransaction, database.CreateParameter("@UserInfoID", user.UserAccount.ID));
						foreach (var repository in user.UserSecurity.GetRepositories())
						{
							database.ExecuteNonQuery("INSERT INTO [UserRepository] ([UserInfoID], [RepositoryID]) VALUES (@UserInfoID, @RepositoryID)", dbTransaction, new[]
							{
								database.CreateParameter("@UserInfoID", user.UserAccount.ID),
								database.CreateParameter("@RepositoryID", repository.ID)
							});
						}

						dbTransaction.Commit();
						return SaveDataRowResult.Success;
					}
					catch (Exception ex)
					{
						return ProcessUnableToSaveUserInfo(dbTransaction, ex);
					}
				}
			}
		}

		/// <summary>The account and security rows of the user, which hold its sign-in settings.</summary>
		protected SaveDataRowResult SaveUserSerials(UserEntity user)
		{
			var database = Database;
			using (var dbConnection = database.CreateDbConnection())
			{
				database.OpenConnection(dbConnection);
				using (var dbTransaction = dbConnection.BeginTransaction())
				{
					try
					{
						var saved = UpsertUserAccount(user, dbTransaction);
						UpsertUserSecurity(user, dbTransaction);
						dbTransaction.Commit();
						return saved ? SaveDataRowResult.Success : SaveDataRowResult.GeneralFailure;
					}
					catch (Exception ex)
					{
						return ProcessUnableToSaveUserInfo(dbTransaction, ex);
					}
				}
			}
		}

		/// <summary>True when another user already signs in with that e-mail.</summary>
		protected bool IsLoginEmailAlreadyInUsed(string userID, string loginEmail)
		{
			if (string.IsNullOrEmpty(loginEmail))
			{
				return false;
			}

			var database = Database;
			return database.ExecuteScalar("SELECT COUNT(*) FROM [UsersSecurity] WHERE UPPER([LoginEmail]) = UPPER(@LoginEmail) AND [UserInfoID] <> @UserInfoID", new[]
			{
				database.CreateParameter("@LoginEmail", loginEmail),
				database.CreateParameter("@UserInfoID", userID)
			}) > 0;
		}

		/// <summary>The logged user as the server knows it; null when it has no row.</summary>
		protected UserEntity GetUser()
		{
			var database = Database;
			using (var dbConnection = database.CreateDbConnection())
			{
				database.OpenConnection(dbConnection);
				using (var reader = database.ExecuteReader("SELECT S.[UserInfoID], S.[LoginName], S.[LoginEmail], S.[IsAdministrator], U.[FullName], U.[Email] FROM [UsersSecurity] S LEFT JOIN [Users] U ON U.[UserInfoID] = S.[UserInfoID] WHERE UPPER(S.[LoginName]) = UPPER(@LoginName)", dbConnection, new[] { database.CreateParameter("@LoginName", CurrentLoggedUserName) }))
				{
					if (!reader.Read())
					{
						return null;
					}

					var id = Daldevel.Utils.DataReaderUtils.ReadGuid(reader, 0);
					var user = new UserEntity();
					user.UserAccount.ID = id;
					user.UserAccount.FullName = Daldevel.Utils.DataReaderUtils.ReadString(reader, 4);
					user.UserAccount.Email = Daldevel.Utils.DataReaderUtils.ReadString(reader, 5);
					user.UserSecurity.ID = id;
					user.UserSecurity.Name = Daldevel.Utils.DataReaderUtils.ReadString(reader, 1);
					user.UserSecurity.LoginEmail = Daldevel.Utils.DataReaderUtils.ReadString(reader, 2);
					user.UserSecurity.IsAdministrator = !reader.IsDBNull(3) && Convert.ToBoolean(reader.GetValue(3));
					user.UserProfile.ID = id;
					return user;
				}
			}
		}

		/// <summary>The user groups of the user, from [UserGroupInfoUser] (groups are not nested here, so inherited adds none).</summary>
		public override Guid[] GetUserGroupInfos(Guid userInfoID, bool includeInherited)
		{
			var database = Database;
			var groups = new List<Guid>();
			using (var dbConnection = database.CreateDbConnection())
			{
				database.OpenConnection(dbConnection);
				using (var reader = database.ExecuteReader("SELECT [UserGroupInfoID] FROM [UserGroupInfoUser] WHERE [UserInfoID] = @UserInfoID", dbConnection, new[] { database.CreateParameter("@UserInfoID", userInfoID) }))
				{
					while (reader.Read())
					{
						groups.Add(Daldevel.Utils.DataReaderUtils.ReadGuid(reader, 0));
					}
				}
			}

			return groups.ToArray();
		}

		protected SaveDataRowResult ProcessUnableToSaveUserInfo(IDbTransaction dbTransaction, Exception ex)
		{
			try
			{
				dbTransaction?.Rollback();
			}
			catch (InvalidOperationException)
			{
				// the transaction was already ended by the server
			}

			return ProcessUnableToSaveUserInfo(ex);
		}

		protected SaveDataRowResult ProcessUnableToSaveUserInfo(Exception ex)
		{
			LogManager.LogError(ex);
			Kernel.UIService?.ShowErrorMessage(ex.Message);
			return SaveDataRowResult.GeneralFailure;
		}
	}
}
