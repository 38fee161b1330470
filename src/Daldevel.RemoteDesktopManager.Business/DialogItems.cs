using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>A device of a Duo account that can receive authentication requests.</summary>
	public class DuoDevice
	{
		public string DeviceId { get; set; }

		public string DisplayName { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }

		public DuoCapability[] Capabilities { get; set; } = new DuoCapability[0];

		public override string ToString()
		{
			return DisplayName ?? Name ?? DeviceId;
		}
	}

	/// <summary>The second-factor method of a LastPass account.</summary>
	public enum SecondFactorMethod
	{
		None,
		GoogleAuthenticator,
		Toopher,
		Duo,
		Grid,
		Yubikey,
		Sesame,
		Fingerprint,
		Email,
		Sms,
		LastPassAuthenticator,
	}

	/// <summary>A computer of a GoToAssist company account.</summary>
	public class GoToAssistMachine
	{
		public string MachineUuid { get; set; }

		public string Name { get; set; }

		public override string ToString()
		{
			return Name ?? MachineUuid;
		}
	}

	/// <summary>A password of a Passwordstate server.</summary>
	public class RDMPassword
	{
		public int PasswordID { get; set; } = -1;

		public string Title { get; set; }

		public string UserName { get; set; }
	}

	/// <summary>A password list of a Passwordstate server.</summary>
	public class RDMPasswordList
	{
		public int PasswordListID { get; set; } = -1;

		public string PasswordList { get; set; }
	}

	/// <summary>The account typed in the Secret Server login.</summary>
	public class SecretServerCredential
	{
		public string Organization { get; set; }

		public string Domain { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public string RadiusPassword { get; set; }
	}

	/// <summary>A secret of a Secret Server.</summary>
	public class SecretServerEntry
	{
		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>Reads the secrets of the Secret Server a credential entry names.</summary>
	public class SecretServerReader
	{
		public SecretServerReader(CredentialsConnection credential)
		{
			Credential = credential;
			Proxy = new SecretServerProxy();
		}

		public CredentialsConnection Credential { get; private set; }

		public SecretServerProxy Proxy { get; private set; }

		public List<SecretServerEntry> Entries { get; } = new List<SecretServerEntry>();
	}

	/// <summary>The session with a Secret Server (connected once signed in).</summary>
	public class SecretServerProxy
	{
		public bool IsConnected { get; set; }

		public string Token { get; set; }
	}

	/// <summary>What the user's Password Safe database holds, by entry UUID.</summary>
	public class PasswordSafeReader
	{
		private readonly Dictionary<string, PasswordSafeItem> items = new Dictionary<string, PasswordSafeItem>(StringComparer.OrdinalIgnoreCase);

		public PasswordSafeReader(string database)
		{
			Database = database;
		}

		public string Database { get; private set; }

		public IEnumerable<PasswordSafeItem> Items
		{
			get { return items.Values; }
		}

		public void Add(PasswordSafeItem item)
		{
			items[item.Uuid] = item;
		}

		public string GetPassword(string uuid)
		{
			return uuid != null && items.TryGetValue(uuid, out var item) ? item.Password : null;
		}

		public string GetUserName(string uuid)
		{
			return uuid != null && items.TryGetValue(uuid, out var item) ? item.UserName : null;
		}
	}

	/// <summary>An entry of a Password Safe database.</summary>
	public class PasswordSafeItem
	{
		public string Uuid { get; set; }

		public string Title { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }
	}

	/// <summary>A ScreenConnect server: its address and version (what the session settings depend on).</summary>
	public class ScreenConnectServer
	{
		public string Host { get; set; }

		public int ServerVersion { get; set; }

		/// <summary>The account the requests to the server authenticate with.</summary>
		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>The cookies of the login session (a login with a one-time password); null when each request sends the account.</summary>
		public System.Net.CookieContainer Cookies { get; set; }
	}

	/// <summary>A session of a ScreenConnect server.</summary>
	public class ScreenConnectSession
	{
		public string SessionID { get; set; }

		public string Name { get; set; }

		public string GuestMachineName { get; set; }

		/// <summary>The name of the session (the name the server lists it under).</summary>
		public string SessionName
		{
			get { return Name; }
			set { Name = value; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>An account token of Password Manager Pro.</summary>
	public class PMProToken
	{
		public string Name { get; set; }

		public string Url { get; set; }

		public string Token { get; set; }

		public string UserName { get; set; }

		public string Workstation { get; set; }
	}

	/// <summary>An entry of a vault of the server data source, as the entry pickers list it.</summary>
	public class EntrySummary
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public ConnectionType ConnectionType { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>A node of the TeamPass tree: a folder, or an item (a leaf).</summary>
	public class TeamPassCredentialNode
	{
		public string ID { get; set; }

		public string Name { get; set; }

		public bool Leaf { get; set; }
	}

	/// <summary>A change made to an entry while the data source was offline, waiting to be sent.</summary>
	public class OfflineChange
	{
		public Guid ConnectionID { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public DateTime ModifiedDate { get; set; }

		public bool IsDeleted { get; set; }

		/// <summary>The entry as edited offline (its OfflineAction tells add, edit or delete).</summary>
		public Connection Offline { get; set; }

		/// <summary>The entry as it is now in the live data source; null when it isn't there.</summary>
		public Connection Live { get; set; }

		/// <summary>The entry as it was before the offline edit.</summary>
		public Connection Original { get; set; }

		/// <summary>Whether the offline change is sent (true), dropped (false) or still undecided (null).</summary>
		public bool? Accept { get; set; }

		public string OfflineXml => ToXml(this.Offline);

		public string LiveXml => ToXml(this.Live);

		public string OriginalXml => ToXml(this.Original);

		private static string ToXml(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Connection));
			using (var writer = new System.IO.StringWriter())
			{
				serializer.Serialize(writer, connection);
				return writer.ToString();
			}
		}
	}

	/// <summary>A virtual machine of an AWS account.</summary>
	public class AwsInstance
	{
		public string InstanceId { get; set; }

		public string Name { get; set; }

		public string PublicDnsName { get; set; }

		public string PrivateDnsName { get; set; }

		public string PublicIpAddress { get; set; }

		public string PrivateIpAddress { get; set; }

		public string State { get; set; }

		public string Platform { get; set; }

		public string InstanceType { get; set; }

		public string KeyName { get; set; }

		/// <summary>The security groups of the instance (their IDs, comma separated).</summary>
		public string GroupId { get; set; }

		/// <summary>The tags of the instance, "key=value" comma separated.</summary>
		public string Tags { get; set; }

		public string StateName
		{
			get { return State; }
			set { State = value; }
		}

		public string IpAddress
		{
			get { return PublicIpAddress; }
			set { PublicIpAddress = value; }
		}

		/// <summary>The name of the instance, else its public DNS name, else its ID.</summary>
		public string NameOrDnsName
		{
			get
			{
				if (!string.IsNullOrEmpty(Name))
					return Name;
				return !string.IsNullOrEmpty(PublicDnsName) ? PublicDnsName : InstanceId;
			}
		}

		/// <summary>Windows instances are reached by RDP, the others by SSH.</summary>
		public bool IsWindows
		{
			get { return string.Equals(Platform, "windows", System.StringComparison.OrdinalIgnoreCase); }
		}
	}

	/// <summary>Which fields the variable picker lists.</summary>
	public class SelectVariableParameter
	{
		public bool IncludeCompany { get; set; }

		public bool IncludeComputer { get; set; }

		public bool IncludeCustom { get; set; }

		public bool IncludeCustomer { get; set; }

		public bool IncludeDatabase { get; set; }

		public bool IncludeDomain { get; set; }

		public bool IncludeEnvironment { get; set; }

		public bool IncludeIdentity { get; set; }

		public bool IncludeParent { get; set; }

		public bool IncludeSession { get; set; }

		public bool IncludeSite { get; set; }

		public bool IncludeSoftware { get; set; }
	}
}

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	/// <summary>An entry of a Dashlane account.</summary>
	public class DashlaneAccount
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Url { get; set; }

		public string Note { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }
	}
}

namespace Daldevel.RemoteDesktopManager.Business.CredentialResolverTypeDescriptors.Resolvers
{
	/// <summary>The account of an AuthAnvil Password Server that a credential entry uses.</summary>
	public class AuthAnvilPasswordServerCredential
	{
		public string Username { get; set; }

		public string Password { get; set; }

		public string Domain { get; set; }
	}
}

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
	/// <summary>Imports passwords from a CSV file whose columns are mapped to entry fields.</summary>
	public class CsvPasswordImporter
	{
		/// <summary>The entry fields a column can hold.</summary>
		public enum CsvColumn
		{
			Ignore,
			Name,
			Folder,
			User,
			Password,
			Url,
			Description,
		}

		public CsvColumn[] Columns { get; set; } = new[] { CsvColumn.Name, CsvColumn.Folder, CsvColumn.User, CsvColumn.Password };
	}
}
