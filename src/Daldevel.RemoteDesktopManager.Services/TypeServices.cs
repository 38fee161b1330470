using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	internal static class TypeNames
	{
		/// <summary>
		/// The words of an enum value, "SecureNote" -> "Secure Note".
		/// </summary>
		public static string Of(object value)
		{
			return Regex.Replace(value.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ").Replace('_', ' ');
		}

		public static TDescriptor Find<TType, TDescriptor>(IEnumerable<TDescriptor> descriptors, TType connectionType, string connectionSubType)
			where TDescriptor : BaseEntryTypeDescriptor<TType>
		{
			var candidates = descriptors.Where(d => Equals(d.ConnectionType, connectionType)).ToList();
			return candidates.FirstOrDefault(d => d.IsType(connectionType, connectionSubType))
				?? candidates.FirstOrDefault(d => string.IsNullOrEmpty(d.SubType));
		}
	}

	public class ConnectionTypeService : IConnectionTypeService
	{
		public string ServiceName => "Connection Type Service";

		public ConnectionTypeDescriptor[] Descriptors => ConnectionTypeManager.Descriptors;

		IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => ConnectionTypeManager.Descriptors;

		public ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType)
		{
			return ConnectionTypeManager.Find(connectionType, connectionSubType);
		}

		/// <summary>
		/// The descriptor of the entry's type and sub-type.
		/// </summary>
		public ConnectionTypeDescriptor Find(Connection connection)
		{
			return ConnectionTypeManager.Find(connection);
		}

		public string GetTypeID(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null ? descriptor.TypeID : connectionType + (connectionSubType ?? string.Empty);
		}

		/// <summary>
		/// The root of the tree an entry stands under: the credentials, the session tools, else the entries.
		/// </summary>
		public ConnectionRootType GetConnectionRootType(Connection connection)
		{
			if (connection == null)
			{
				return ConnectionRootType.None;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Credential:
					return ConnectionRootType.OnlyCredentials;
				case ConnectionType.SessionTool:
					return ConnectionRootType.OnlySessionTools;
				default:
					return ConnectionRootType.Connection;
			}
		}

		public bool IsSupported(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.Credential:
				case ConnectionType.DataEntry:
				case ConnectionType.Contact:
				case ConnectionType.Document:
					return true;
				default:
					return ConnectionTypeManager.Find(connection) != null;
			}
		}

		public bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType)
		{
			return Find(connectionType, connectionSubType) != null;
		}

		public bool SupportConnectionString(Connection connection)
		{
			return connection != null && IsRdp(connection.ConnectionType);
		}

		public bool SupportConsole(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType);
		}

		public bool SupportDualMonitor(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType);
		}

		public bool SupportEmbedded(Connection connection)
		{
			var descriptor = ConnectionTypeManager.Find(connection);
			return descriptor != null && descriptor.SupportEmbedded;
		}

		public bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int embeddedMode)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null && descriptor.SupportEmbedded;
		}

		public bool SupportExternal(Connection connection)
		{
			var descriptor = ConnectionTypeManager.Find(connection);
			return descriptor != null && descriptor.SupportExternal;
		}

		public bool SupportExternal(ConnectionType connectionType, string connectionSubType, int externalMode)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null && descriptor.SupportExternal;
		}

		public bool SupportFullScreen(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType) || connectionType == ConnectionType.VNC || connectionType == ConnectionType.AppleRemoteDesktop;
		}

		public bool SupportLogOff(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType);
		}

		public bool SupportNoConsole(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType);
		}

		public bool SupportNoCredentialLogon(Connection[] connections)
		{
			return connections != null && connections.Length > 0 && connections.All(c => c != null && SupportNoCredentialLogon(c.ConnectionType, c.ConnectionSubType));
		}

		/// <summary>
		/// The types that can open without credentials (the remote side asks for them).
		/// </summary>
		public bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType)
		{
			return IsRdp(connectionType) || connectionType == ConnectionType.VNC || connectionType == ConnectionType.AppleRemoteDesktop;
		}

		public bool SupportUserSettings(ConnectionType connectionType, string connectionSubType)
		{
			return Find(connectionType, connectionSubType) != null;
		}

		private static bool IsRdp(ConnectionType connectionType)
		{
			return connectionType == ConnectionType.RDPConfigured || connectionType == ConnectionType.RDPFilename || connectionType == ConnectionType.RDPConfigured2012;
		}
	}

	public class CredentialTypeService : ICredentialTypeService
	{
		private static readonly CredentialResolverConnectionTypeDescriptor[] descriptors = Enum.GetValues(typeof(CredentialResolverConnectionType))
			.Cast<CredentialResolverConnectionType>()
			.Select(t => new CredentialResolverConnectionTypeDescriptor(t, TypeNames.Of(t), "Credential" + t))
			.ToArray();

		public string ServiceName => "Credential Type Service";

		public CredentialResolverConnectionTypeDescriptor[] Descriptors => descriptors;

		/// <summary>
		/// The credential types of this build keep their values in the entry: nothing to pick from an outside list.
		/// </summary>
		public CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credentialConnection, string parameterName, string parameterValue)
		{
			var descriptor = Find(credentialConnection);

			if (descriptor == null || !descriptor.SupportBrowseDynamicValue)
			{
				return new CredentialDynamicParameterBrowseResult(false);
			}

			return new CredentialDynamicParameterBrowseResult(!string.IsNullOrEmpty(parameterName), parameterName, parameterValue);
		}

		public CredentialResolverConnectionTypeDescriptor Find(Connection connection)
		{
			if (connection == null || connection.Credentials == null)
			{
				return null;
			}

			return TypeNames.Find(descriptors, connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
		}

		/// <summary>
		/// The user name, password and domain an entry opens with: those of the credential entry it names (by ID),
		/// else its own.
		/// </summary>
		public CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode resolveMode)
		{
			if (connection == null)
			{
				return null;
			}

			if (credentialConnectionID == global::Client.Scaffolds.ConnectionModel.PersonalCredentialID)
			{
				var personal = TemplateManager.ResolveMyDefaultCredentials();
				return new CredentialInfo { UserName = personal.UserName, Password = personal.Password, Domain = personal.Domain, Description = connection.Name };
			}

			var credentialConnection = FindConnection(credentialConnectionID);

			if (credentialConnection != null && credentialConnection.ID != connection.ID && credentialConnection.ConnectionType == ConnectionType.Credential)
			{
				var descriptor = Find(credentialConnection);
				var info = descriptor != null ? descriptor.Resolve(credentialConnection) : new CredentialInfo();
				info.Description = credentialConnection.Name;
				return info;
			}

			var own = ConnectionTypeManager.GetHostCredentialInfo(connection, resolveMode != CredentialResolveMode.Default);
			own.Description = connection.Name;
			return own;
		}

		/// <summary>
		/// The nearest entry, the entry itself or a parent, whose credentials are its own rather than inherited.
		/// </summary>
		public Connection GetInheritedCredentialConnection(Connection connection)
		{
			var current = connection;

			while (current != null)
			{
				if (current.Credentials == null || current.Credentials.CredentialType != CredentialResolverConnectionType.Inherited)
				{
					var linked = FindConnection(current.CredentialConnectionID);
					return linked ?? current;
				}

				current = current.Parent;
			}

			return connection;
		}

		/// <summary>
		/// Copies into the entry the credentials of the credential entry it names, so that its connector finds them.
		/// </summary>
		public void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, Connection parentConnection, CredentialResolveMode resolveMode)
		{
			if (connection == null || string.IsNullOrEmpty(credentialConnectionID))
			{
				return;
			}

			var info = GetCredentialResolved(connection, credentialConnectionID, destination, resolveMode);

			if (info == null || info.IsEmpty)
			{
				return;
			}

			switch (destination)
			{
				case CredentialRepositoryDestination.Gateway:
					connection.RDP.GatewayUserName = info.UserName;
					connection.RDP.GatewayPassword = info.Password;
					connection.RDP.GatewayDomain = info.Domain;
					break;
				default:
					connection.HostUserName = info.UserName;
					connection.HostPassword = info.Password;
					connection.HostDomain = info.Domain;
					break;
			}
		}

		public bool SupportCredentialDynamicValue(string connectionSubType, bool isBrowse)
		{
			return descriptors.Any(d => d.SupportDynamicValue && (!isBrowse || d.SupportBrowseDynamicValue)
				&& string.Equals(d.SubType, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase));
		}

		private static Connection FindConnection(string connectionID)
		{
			Guid id;
			if (string.IsNullOrEmpty(connectionID) || !Guid.TryParse(connectionID, out id))
			{
				return null;
			}

			return ConnectionManager.Connections.FirstOrDefault(c => c.ID == id);
		}
	}

	public class DataEntryConnectionTypeService : IDataEntryConnectionTypeService
	{
		private static readonly DataEntryConnectionTypeDescriptor[] descriptors = Enum.GetValues(typeof(DataEntryConnectionType))
			.Cast<DataEntryConnectionType>()
			.Select(t => new DataEntryConnectionTypeDescriptor(t, TypeNames.Of(t), "DataEntry" + t))
			.ToArray();

		public string ServiceName => "Data Entry Connection Type Service";

		public DataEntryConnectionTypeDescriptor[] Descriptors => descriptors;

		IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => descriptors;

		public DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
		{
			return TypeNames.Find(descriptors, connectionType, connectionSubType);
		}

		public string GetTypeID(DataEntryConnectionType connectionType, string connectionSubType)
		{
			return "DATAENTRY_" + connectionType + (connectionSubType ?? string.Empty);
		}

		/// <summary>
		/// Data entries are not sessions: they show in a tab unless they are asked to open outside.
		/// </summary>
		public ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode)
		{
			return displayMode == ConnectionDisplayMode.External ? ConnectionDisplayMode.External : ConnectionDisplayMode.Embedded;
		}

		public void TouchCopyConnectionString(Connection connection, OpenSessionComment comment)
		{
			Log(connection, "Connection string copied", comment, null);
		}

		public void TouchCopyDomain(Connection connection, OpenSessionComment comment, string domain)
		{
			Log(connection, "Domain copied", comment, domain);
		}

		public void TouchCopyPassword(Connection connection, OpenSessionComment comment, string password)
		{
			Log(connection, "Password copied", comment, password);
		}

		public void TouchCopyUserName(Connection connection, OpenSessionComment comment, string userName)
		{
			Log(connection, "Username copied", comment, userName);
		}

		public void TouchExecuteTypingMacro(Connection connection, Connection sessionTool)
		{
			if (connection != null && sessionTool != null)
			{
				LogManager.LogMacroScriptToolExecution(connection, sessionTool);
			}
		}

		public void TouchViewPassword(Connection connection)
		{
			Log(connection, "Password viewed", null, null);
		}

		/// <summary>
		/// Records in the entry's log what was done with it; the description names the credential used, if any.
		/// </summary>
		private static void Log(Connection connection, string action, OpenSessionComment comment, string description)
		{
			if (connection == null)
			{
				return;
			}

			var message = new StringBuilder(action);

			if (!string.IsNullOrEmpty(description))
			{
				message.Append(" (").Append(description).Append(')');
			}

			if (comment != null && !string.IsNullOrEmpty(comment.Message))
			{
				message.Append(": ").Append(comment.Message);
			}

			if (comment != null && !string.IsNullOrEmpty(comment.Comment))
			{
				message.Append(" - ").Append(comment.Comment);
			}

			LogManager.LogConnectionInformation(connection, message.ToString());
		}
	}

	public class GroupConnectionTypeService : IGroupConnectionTypeService
	{
		private static readonly GroupConnectionTypeDescriptor[] descriptors = Enum.GetValues(typeof(GroupConnectionType))
			.Cast<GroupConnectionType>()
			.Select(t => new GroupConnectionTypeDescriptor(t, TypeNames.Of(t), "Group" + t))
			.ToArray();

		public string ServiceName => "Group Connection Type Service";

		public GroupConnectionTypeDescriptor[] Descriptors => descriptors;

		IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => descriptors;

		public GroupConnectionTypeDescriptor Find(GroupConnectionType connectionType, string connectionSubType)
		{
			return TypeNames.Find(descriptors, connectionType, connectionSubType);
		}

		public string GetTypeID(GroupConnectionType connectionType, string connectionSubType)
		{
			return "GROUP_" + connectionType + (connectionSubType ?? string.Empty);
		}

		/// <summary>
		/// No group type of this build spans departments.
		/// </summary>
		public bool IsCrossDepartment(string connectionSubType)
		{
			return false;
		}
	}

	public class DocumentTypeService : IDocumentTypeService
	{
		public string ServiceName => "Document Type Service";

		public DocumentTypeDescriptor Find(Connection connection)
		{
			if (connection == null || connection.Document == null)
			{
				return null;
			}

			return DocumentTypeManager.Find(connection.Document.DocumentType, connection.Document.ConnectionSubType);
		}

		/// <summary>
		/// The document's text: its embedded data, else the content of its file.
		/// </summary>
		public string ExportDocumentToString(Connection connection)
		{
			if (connection == null || connection.Document == null)
			{
				return string.Empty;
			}

			if (connection.Document.Data != null && connection.Document.Data.Length > 0)
			{
				return System.Text.Encoding.UTF8.GetString(connection.Document.Data);
			}

			var fileName = PrepareDocument(connection);
			return !string.IsNullOrEmpty(fileName) && File.Exists(fileName) ? File.ReadAllText(fileName) : string.Empty;
		}

		/// <summary>
		/// The file that opens the document: its own file, or its embedded data written to a temporary file.
		/// </summary>
		public string PrepareDocument(Connection connection)
		{
			if (connection == null || connection.Document == null)
			{
				return null;
			}

			var document = connection.Document;

			if (document.Data == null || document.Data.Length == 0)
			{
				return string.IsNullOrEmpty(document.Filename) ? null : Kernel.VariableService.ExpandVariables(document.Filename);
			}

			var name = string.IsNullOrEmpty(document.Filename) ? connection.ID + ".txt" : Path.GetFileName(document.Filename);
			var path = Path.Combine(FileManager.TempDirectory, FileManager.ReplaceInvalidChars(name));
			File.WriteAllBytes(path, document.Data);
			return path;
		}
	}

	public class DataSourceTypeService : IDataSourceTypeService
	{
		private static readonly DataSourceTypeDescriptor[] dataSourceTypes = Build();

		public string ServiceName => "Data Source Type Service";

		/// <summary>
		/// A new data source of each type that has a class in this build.
		/// </summary>
		public BaseConnectionDataSource[] DataSourceTypes
		{
			get
			{
				return dataSourceTypes
					.Where(d => d.IsAvailable)
					.Select(d => CreateDataSource(d.DataSourceClass))
					.Where(ds => ds != null)
					.ToArray();
			}
		}

		private static BaseConnectionDataSource CreateDataSource(Type dataSourceClass)
		{
			try
			{
				return (BaseConnectionDataSource)Activator.CreateInstance(dataSourceClass);
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception);
				return null;
			}
		}

		/// <summary>
		/// One descriptor per data source type, with the data source class of this build that serves it, found by name, else
		/// the class that declares the type as its own (the XML file serves the Json type).
		/// </summary>
		private static DataSourceTypeDescriptor[] Build()
		{
			var classes = typeof(BaseConnectionDataSource).Assembly.GetTypes()
				.Where(t => !t.IsAbstract && typeof(BaseConnectionDataSource).IsAssignableFrom(t))
				.ToList();

			return Enum.GetValues(typeof(DataSourceType)).Cast<DataSourceType>()
				.Where(t => t != DataSourceType.Unknown)
				.Select(t => new DataSourceTypeDescriptor(t, TypeNames.Of(t), classes.FirstOrDefault(c => c.Name.StartsWith(t.ToString(), StringComparison.OrdinalIgnoreCase))
					?? Declaring(classes, t)))
				.ToArray();
		}

		/// <summary>The class that declares the type as its own, not one derived from it (the private vault's XML file).</summary>
		private static Type Declaring(List<Type> classes, DataSourceType dataSourceType)
		{
			var declaring = classes.Where(c => CreateDataSource(c)?.DataSourceType == dataSourceType).ToList();
			return declaring.FirstOrDefault(c => !declaring.Any(c.IsSubclassOf));
		}
	}
}
