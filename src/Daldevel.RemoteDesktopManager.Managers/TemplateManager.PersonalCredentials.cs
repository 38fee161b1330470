using System;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class TemplateManager
	{
		private const string PersonalKeychainService = "RemoteDesktopManager.MyPersonalCredentials";
		private const string PersonalCredentialsAccount = "Credentials";
		private const string PersonalPrivateKeyAccount = "PrivateKey";

		#region My personal credentials

		/// <summary>The user's own credentials; without saved ones, null when allowed, else a blank credential entry.</summary>
		public static Connection CreateMyPersonalCredentials(bool allowNull = false)
		{
			return LoadPersonal(PersonalCredentialsAccount, "My Personal Credentials", allowNull);
		}

		/// <summary>The user's own private key; without a saved one, null when allowed, else a blank credential entry.</summary>
		public static Connection CreateMyPersonalPrivateKey(bool allowNull = false)
		{
			return LoadPersonal(PersonalPrivateKeyAccount, "My Personal Private Key", allowNull);
		}

		public static void EditMyPersonalCredentials()
		{
			EditPersonal(CreateMyPersonalCredentials(), PersonalCredentialsAccount);
		}

		public static void EditMyPersonalPrivateKey()
		{
			EditPersonal(CreateMyPersonalPrivateKey(), PersonalPrivateKeyAccount);
		}

		public static CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials()
		{
			return new CredentialMyPersonalCredentialResolver(CreateMyPersonalCredentials(true));
		}

		private static Connection LoadPersonal(string account, string name, bool allowNull)
		{
			var saved = KeychainManager.LoadObjectFromEncryptedKeychainPassword<Connection>(PersonalKeychainService, account);
			if (saved != null || allowNull)
			{
				return saved;
			}

			var credentials = NewEntry(ConnectionType.Credential, null, null);
			credentials.Name = name;
			return credentials;
		}

		private static void EditPersonal(Connection credentials, string account)
		{
			if (credentials == null || Kernel.ActionService == null)
			{
				return;
			}

			if (Kernel.ActionService.EditConnection(credentials, false, false) == DialogResult.OK)
			{
				KeychainManager.SaveObjectToEncryptedKeychainPassword(PersonalKeychainService, account, credentials, Guid.NewGuid().ToString("N"));
			}
		}

		#endregion

		#region Default type templates and template sources

		/// <summary>
		/// Edits the template kept for new entries of the type (made from a blank entry of the type the first time);
		/// true when the user saved it.
		/// </summary>
		public static bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
		{
			var existing = FindDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
			var template = existing != null ? existing.Clone(true, true) : CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, false, string.Empty);

			if (template == null || Kernel.ActionService == null)
			{
				return false;
			}

			template.Name = string.IsNullOrEmpty(subTemplateId) ? defaultTemplateTypeId : defaultTemplateTypeId + subTemplateId;

			if (Kernel.ActionService.EditConnection(template, existing == null, false) != DialogResult.OK)
			{
				return false;
			}

			template.Name = string.IsNullOrEmpty(subTemplateId) ? defaultTemplateTypeId : defaultTemplateTypeId + subTemplateId;
			AddLocalTemplate(template);
			return true;
		}

		/// <summary>The name of the template (a saved template keeps it as its template name, its entry name empty).</summary>
		public static string GetTemplateName(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			return string.IsNullOrEmpty(connection.TemplateName) ? connection.Name : connection.TemplateName;
		}

		/// <summary>The entry made from a template remembers it; with resetID it also takes an ID of its own.</summary>
		public static void SetTemplateSourceID(Connection connection, bool resetID)
		{
			if (connection == null)
			{
				return;
			}

			connection.TemplateSourceID = connection.ID.ToString();

			if (resetID)
			{
				connection.ID = Guid.NewGuid();
			}
		}

		/// <summary>
		/// The user picks one of the templates (all of them when none are given): a new entry made from it, or null.
		/// </summary>
		public static Connection SelectTemplate(bool keepId = false, Connection[] templates = null)
		{
			var list = templates ?? Templates.ToArray();
			if (list.Length == 0 || Kernel.UIService == null)
			{
				return null;
			}

			var result = Kernel.UIService.ShowSelectTemplate(list);
			if (result == null || result.Result != DialogResult.OK || string.IsNullOrEmpty(result.TemplateId))
			{
				return null;
			}

			var template = list.FirstOrDefault(t => string.Equals(t.ID.ToString(), result.TemplateId, StringComparison.OrdinalIgnoreCase));
			if (template == null)
			{
				return null;
			}

			var instance = template.Clone(keepId, true);
			InitializeTemplateInstance(instance);
			instance.TemplateSourceID = template.ID.ToString();
			return instance;
		}

		#endregion
	}
}
