using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class TemplateManager
	{
		private static SortableBindingList<Connection> localTemplates;
		private static readonly SortableBindingList<Connection> sharedTemplates = new SortableBindingList<Connection>();

		#region Properties

		public static string LocalTemplatesFileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "Templates.xml"); }
		}

		public static SortableBindingList<Connection> LocalTemplates
		{
			get
			{
				if (localTemplates == null)
				{
					var loaded = File.Exists(LocalTemplatesFileName) ? SerializationManager.LoadObjectFromFile<List<Connection>>(LocalTemplatesFileName, false) : null;
					localTemplates = new SortableBindingList<Connection>();

					foreach (var template in loaded ?? new List<Connection>())
					{
						localTemplates.Add(template);
					}
				}

				return localTemplates;
			}
		}

		public static SortableBindingList<Connection> SharedTemplates
		{
			get { return sharedTemplates; }
		}

		/// <summary>
		/// The local templates, then the shared ones.
		/// </summary>
		public static SortableBindingList<Connection> Templates
		{
			get
			{
				var all = new SortableBindingList<Connection>();

				foreach (var template in LocalTemplates.Concat(SharedTemplates))
				{
					all.Add(template);
				}

				return all;
			}
		}

		public static bool IsLocalTemplateSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Shared templates live in a data source that other users read, and are added only while it is online.
		/// </summary>
		public static bool IsSharedTemplateSupported
		{
			get { return DataSourceManager.IsAdvancedDataSource && !DataSourceManager.IsReadOnly; }
		}

		#endregion

		#region Local and shared templates

		public static void AddLocalTemplate(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.IsTemplate = true;
			connection.Shared = false;
			RemoveByID(LocalTemplates, connection.ID);
			LocalTemplates.Add(connection);
			SaveLocalTemplates();
		}

		public static void RemoveLocalTemplate(Connection connection)
		{
			if (connection != null && RemoveByID(LocalTemplates, connection.ID))
			{
				SaveLocalTemplates();
			}
		}

		public static void AddSharedTemplate(Connection connection, bool addConnection = true)
		{
			if (connection == null)
			{
				return;
			}

			connection.IsTemplate = true;
			connection.Shared = true;
			connection.SharedTemplate = true;
			RemoveByID(SharedTemplates, connection.ID);
			SharedTemplates.Add(connection);

			if (addConnection && DataSourceManager.DataSource != null)
			{
				ConnectionManager.AddConnection(DataSourceManager.DataSource, connection, true);
			}
		}

		public static void RemoveSharedTemplate(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			RemoveByID(SharedTemplates, connection.ID);

			if (DataSourceManager.DataSource != null)
			{
				DataSourceManager.DataSource.DeleteConnection(connection);
			}
		}

		public static Connection FindTemplate(string id)
		{
			Guid guid;
			return Guid.TryParse(id, out guid) ? Templates.FirstOrDefault(t => t.ID == guid) : null;
		}

		public static Connection FindTemplateByName(string name)
		{
			return Templates.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region Entries from templates

		/// <summary>
		/// A new entry made from the template: its copy, no longer a template, with a new ID when asked.
		/// </summary>
		public static Connection CreateFromTemplate(string id, bool newID)
		{
			var template = FindTemplate(id) ?? FindTemplateByName(id);

			if (template == null)
			{
				return null;
			}

			var instance = template.Clone(!newID, true);
			InitializeTemplateInstance(instance);
			return instance;
		}

		public static void InitializeTemplateInstance(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.IsTemplate = false;
			connection.Shared = false;
			connection.SharedTemplate = false;
		}

		/// <summary>
		/// Copies into the entry the chosen values of the other one.
		/// </summary>
		public static void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false)
		{
			if (destination == null || source == null)
			{
				return;
			}

			if (applyHost)
			{
				destination.Host = source.Host;
				destination.HostPort = source.HostPort;
			}

			if (applyUsername)
			{
				destination.HostUserName = source.HostUserName;
			}

			if (applyDomain)
			{
				destination.HostDomain = source.HostDomain;
			}

			if (applyPassword)
			{
				destination.HostPassword = source.HostPassword;
			}

			if (applyDescription)
			{
				destination.Description = source.Description;
			}

			if (applyGroup)
			{
				destination.Group = source.Group;
			}

			if (applyVPN && source.VPN != null)
			{
				destination.VPN = source.VPN.Clone();
			}

			if (applyInformation)
			{
				destination.MetaInformation = source.MetaInformation;
			}

			if (applyCustomImage)
			{
				destination.Image = source.Image;
				destination.ImageName = source.ImageName;
				destination.HasImage = source.HasImage;
			}
		}

		#endregion

		#region Default templates of the types

		/// <summary>
		/// The template kept for new entries of a type (its type ID), when the user saved one.
		/// </summary>
		public static bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
		{
			return FindDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId) != null;
		}

		public static void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
		{
			foreach (var template in LocalTemplates.Where(t => IsDefaultTypeTemplate(t, defaultTemplateTypeId, null)).ToArray())
			{
				LocalTemplates.Remove(template);
			}

			SaveLocalTemplates();
		}

		public static Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, bool allowNull, string currentGroup, bool reset = false)
		{
			return CreateDefaultTypeTemplate(defaultTemplateTypeId, null, allowNull, currentGroup, reset);
		}

		/// <summary>
		/// A new entry from the default template of the type; without one, null when allowed, else a blank entry of
		/// the session type the ID names.
		/// </summary>
		public static Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup, bool reset = false)
		{
			if (reset)
			{
				ResetDefaultTypeTemplate(defaultTemplateTypeId);
			}

			var template = FindDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);

			if (template == null)
			{
				ConnectionType connectionType;
				return allowNull || !Enum.TryParse(defaultTemplateTypeId, true, out connectionType) ? null : NewEntry(connectionType, subTemplateId, currentGroup);
			}

			var instance = template.Clone(false, true);
			InitializeTemplateInstance(instance);
			instance.Group = currentGroup ?? instance.Group;
			return instance;
		}

		public static Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			var created = CreateDefaultTypeTemplate(connectionType.ToString(), connectionSubType, true, currentGroup);
			return created ?? (allowNull ? null : NewEntry(connectionType, connectionSubType, currentGroup));
		}

		public static Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			var created = CreateDefaultTypeTemplate("Group" + connectionType, connectionSubType, true, currentGroup);

			if (created != null || allowNull)
			{
				return created;
			}

			var group = NewEntry(ConnectionType.Group, connectionSubType, currentGroup);
			group.GroupDetails.GroupType = connectionType;
			return group;
		}

		public static Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			var created = CreateDefaultTypeTemplate("DataEntry" + connectionType, connectionSubType, true, currentGroup);

			if (created != null || allowNull)
			{
				return created;
			}

			var entry = NewEntry(ConnectionType.DataEntry, connectionSubType, currentGroup);
			entry.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = connectionType, SubConnectionType = connectionSubType ?? string.Empty });
			return entry;
		}

		public static Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			var created = CreateDefaultTypeTemplate("Credential" + connectionType, connectionSubType, true, currentGroup);

			if (created != null || allowNull)
			{
				return created;
			}

			var credential = NewEntry(ConnectionType.Credential, connectionSubType, currentGroup);
			credential.Credentials.CredentialType = connectionType;
			return credential;
		}

		public static Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			var created = CreateDefaultTypeTemplate("Document" + connectionType, connectionSubType, true, currentGroup);

			if (created != null || allowNull)
			{
				return created;
			}

			var document = NewEntry(ConnectionType.Document, connectionSubType, currentGroup);
			document.Document.DocumentType = connectionType;
			return document;
		}

		#endregion

		private static Connection FindDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId)
		{
			return LocalTemplates.FirstOrDefault(t => IsDefaultTypeTemplate(t, defaultTemplateTypeId, subTemplateId));
		}

		/// <summary>
		/// A default type template is a local template named after the type ID (and sub-type) it serves.
		/// </summary>
		private static bool IsDefaultTypeTemplate(Connection template, string defaultTemplateTypeId, string subTemplateId)
		{
			var name = string.IsNullOrEmpty(subTemplateId) ? defaultTemplateTypeId : defaultTemplateTypeId + subTemplateId;
			return string.Equals(template.Name, name, StringComparison.OrdinalIgnoreCase);
		}

		private static Connection NewEntry(ConnectionType connectionType, string connectionSubType, string currentGroup)
		{
			return new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = connectionType,
				ConnectionSubType = connectionSubType ?? string.Empty,
				Group = currentGroup ?? string.Empty,
			};
		}

		private static bool RemoveByID(SortableBindingList<Connection> list, Guid id)
		{
			var found = list.Where(t => t.ID == id).ToArray();

			foreach (var template in found)
			{
				list.Remove(template);
			}

			return found.Length > 0;
		}

		private static void SaveLocalTemplates()
		{
			SerializationManager.SaveObjectToFile(LocalTemplatesFileName, LocalTemplates.ToList());
		}
	}
}
