namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;

	internal static class SettingsCopy
	{
		// A deep copy through the XML form the settings are stored in.
		public static T Of<T>(T value)
			where T : class
		{
			if (value == null)
			{
				return null;
			}

			var serializer = new XmlSerializer(typeof(T));
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, value);
				stream.Position = 0;
				return (T)serializer.Deserialize(stream);
			}
		}

		public static string ToXml<T>(T value)
		{
			var serializer = new XmlSerializer(typeof(T));
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, value);
				return writer.ToString();
			}
		}
	}

	public partial class Connection
	{
		public void ClearFavoriteStatus()
		{
			this.IsFavorite = false;
		}

		public bool IsFavorite { get; set; }

		public string GetMetaDataString()
		{
			return SettingsCopy.ToXml(this.MetaInformation ?? new ConnectionMetaInformation());
		}

		public bool IsMac()
		{
			var os = this.MetaInformation == null ? null : this.MetaInformation.OS;
			return !string.IsNullOrEmpty(os) && (os.IndexOf("mac", StringComparison.OrdinalIgnoreCase) >= 0 || os.IndexOf("os x", StringComparison.OrdinalIgnoreCase) >= 0);
		}

		public bool IsWindows()
		{
			var os = this.MetaInformation == null ? null : this.MetaInformation.OS;
			return string.IsNullOrEmpty(os) || os.IndexOf("windows", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		// True when every word of the filter is found in the name, the host, the group or the description.
		public bool PassFilter(string[] filter)
		{
			if (filter == null || filter.Length == 0)
			{
				return true;
			}

			var text = string.Join(" ", new[] { this.Name, this.Host, this.Group, this.Description });
			return filter.Where(w => !string.IsNullOrEmpty(w)).All(w => text.IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0);
		}
	}

	public partial class ConnectionEvents
	{
		// An entry that sets no event has the one that does nothing (EventType None).
		public ConnectionEventInfo AfterConnectionEvent { get; set; } = new ConnectionEventInfo();

		public ConnectionEventInfo AfterDisconnectionEvent { get; set; } = new ConnectionEventInfo();

		public ConnectionEventInfo BeforeConnectionEvent { get; set; } = new ConnectionEventInfo();

		public int BeforeConnectionWOLPortScanTimeout { get; set; } = 1000;

		public int BeforeConnectionWOLRetryCount { get; set; }

		public ConnectionEvents Clone()
		{
			return SettingsCopy.Of(this);
		}

		public ConnectionEventInfo GetAfterConnectEvent()
		{
			return this.AfterConnectionEvent;
		}

		public ConnectionEventInfo GetAfterDisconnectEvent()
		{
			return this.AfterDisconnectionEvent;
		}

		public ConnectionEventInfo GetBeforeConnectEvent(bool late)
		{
			return this.BeforeConnectionEvent;
		}
	}

	public partial class ConnectionMetaInformation
	{
		public int AgentConnectionTimeOut { get; set; }

		public int FTPProtocolSelected { get; set; }

		public bool JumpForceNewSession { get; set; }

		public bool JumpShowWaitDialog { get; set; } = true;

		public ServerFeatureRole ServerRoles { get; set; }

		public int SSHShellVersionSelected { get; set; }

		public string VirtualClass { get; set; } = string.Empty;

		// Keeps the old password of the entry, newest first.
		public void SavePasswordHistory(string password, bool isOldPassword, string userName, string comment)
		{
			if (string.IsNullOrEmpty(password))
			{
				return;
			}

			var history = new List<PasswordHistory>(this.PasswordHistory ?? new PasswordHistory[0]);
			if (history.Count > 0 && history[0].Password == password)
			{
				return;
			}

			history.Insert(0, new PasswordHistory
			{
				Password = password,
				IsOldPassword = isOldPassword,
				ModifiedBy = string.IsNullOrEmpty(userName) ? Environment.UserName : userName,
				ModifiedDateTime = DateTime.Now,
				Comment = comment,
			});
			this.PasswordHistory = history.ToArray();
		}
	}

	public partial class CredentialsConnection
	{
		public CredentialsConnection Clone()
		{
			return SettingsCopy.Of(this);
		}
	}

	public partial class DataEntryConnection
	{
		private List<DataEntryConnectionTypeInfo> connectionTypes = new List<DataEntryConnectionTypeInfo>();

		public bool HasType(DataEntryConnectionType type)
		{
			return this.connectionTypes.Any(i => i != null && i.DataEntryConnectionType == type);
		}
	}

	[Serializable]
	public class DataEntryConnectionTypeInfo
	{
		public DataEntryConnectionType DataEntryConnectionType { get; set; }

		public string SubConnectionType { get; set; } = string.Empty;

		/// <summary>The alarm codes of an alarm type.</summary>
		public DataEntryAlarmValue[] AlarmValues { get; set; }
	}

	public partial class DocumentConnection
	{
		public DocumentConnection Clone()
		{
			return SettingsCopy.Of(this);
		}
	}

	public partial class PasswordHistory
	{
		public string Comment { get; set; }

		public bool IsOldPassword { get; set; }

		public string ModifiedBy { get; set; }

		public DateTime ModifiedDateTime { get; set; }

		public string Password { get; set; }
	}

	public partial class SecurityConnection
	{
		// The security settings in their stored form: two stamps differ when a permission changed.
		public string GetPermissionStamp()
		{
			return SettingsCopy.ToXml(this);
		}
	}

	public partial class VPNConnection
	{
		public VPNConnection Clone()
		{
			return SettingsCopy.Of(this);
		}
	}
}
