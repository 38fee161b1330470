using System;
using System.Collections.Generic;
using System.Linq;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public abstract class BaseEntryTypeDescriptor<TConnectionType> : IConnectionTypeDescriptor
	{
		private readonly string _imageName;

		protected BaseEntryTypeDescriptor(TConnectionType connectionType, string name, string imageName)
		{
			ConnectionType = connectionType;
			_name = name;
			_imageName = imageName;
		}

		#region Properties

		public TConnectionType ConnectionType { get; private set; }

		public object TypeValue
		{
			get { return ConnectionType; }
		}

		private readonly string _name;

		public virtual string Name
		{
			get { return _name; }
		}

		public virtual string SubType
		{
			get { return string.Empty; }
		}

		public virtual string TypeID
		{
			get { return string.IsNullOrEmpty(SubType) ? ConnectionType.ToString() : ConnectionType + SubType; }
		}

		public virtual int SortPriority
		{
			get { return 0; }
		}

		/// <summary>
		/// The type is offered to the user (in the type lists and the default settings); a type kept for the program only is not.
		/// </summary>
		public virtual bool IsUserVisible
		{
			get { return true; }
		}

		public virtual IEnumerable<string> ConnectionSubTypeValues
		{
			get { return Enumerable.Empty<string>(); }
		}

		public IImage DefaultSmallImage
		{
			get { return GetSmallImage(); }
		}

		public IImage DefaultLargeImage
		{
			get { return GetLargeImage(); }
		}

		#endregion

		#region Images

		public IImage GetSmallImage()
		{
			return GetSmallImage(SubType);
		}

		public virtual IImage GetSmallImage(string connectionSubType)
		{
			return TypeDescriptorImages.Small(_imageName);
		}

		public IImage GetLargeImage()
		{
			return GetLargeImage(SubType);
		}

		public virtual IImage GetLargeImage(string connectionSubType)
		{
			return TypeDescriptorImages.Large(_imageName);
		}

		#endregion

		public bool IsType(TConnectionType connectionType, string connectionSubType)
		{
			return Equals(ConnectionType, connectionType)
				&& string.Equals(SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A credential entry type: how the user name, password and domain of an entry are found.
	/// </summary>
	public class CredentialResolverConnectionTypeDescriptor : BaseEntryTypeDescriptor<CredentialResolverConnectionType>
	{
		public CredentialResolverConnectionTypeDescriptor(CredentialResolverConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		/// <summary>
		/// The name of the source, as shown to the user.
		/// </summary>
		public string GetTranslatedSourceName()
		{
			return string.IsNullOrEmpty(Name) ? ConnectionType.ToString() : Name;
		}

		/// <summary>
		/// The user name and the password can be copied from the entry itself.
		/// </summary>
		public virtual bool SupportCopyCredentials
		{
			get { return true; }
		}

		/// <summary>
		/// The value is picked at open time from a list the source gives (a vault item).
		/// </summary>
		public virtual bool SupportDynamicValue
		{
			get { return false; }
		}

		public virtual bool SupportBrowseDynamicValue
		{
			get { return false; }
		}

		/// <summary>
		/// Reads the credentials of a credential entry; the built-in types keep them in the entry.
		/// </summary>
		public virtual CredentialInfo Resolve(Connection credentialConnection)
		{
			if (credentialConnection == null || credentialConnection.Credentials == null)
			{
				return new CredentialInfo();
			}

			var credentials = credentialConnection.Credentials;
			return new CredentialInfo { UserName = credentials.UserName, Password = credentials.Password, Domain = credentials.Domain };
		}
	}

	public class DataEntryConnectionTypeDescriptor : BaseEntryTypeDescriptor<DataEntryConnectionType>
	{
		public DataEntryConnectionTypeDescriptor(DataEntryConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		/// <summary>
		/// The style of the HTML export for the data entries of this type: the type's image, under the class name those entries take.
		/// </summary>
		public virtual string GetHtmlStyle(HtmlExportMode mode, HtmlExportAppearance appearance)
		{
			return Managers.HtmlExportManager.GetDefaultHtmlStyle(DefaultLargeImage, Business.ConnectionType.DataEntry.ToString() + this.ConnectionType, mode, appearance);
		}

		/// <summary>
		/// The rows of the HTML export for a data entry of this type: its type, user name and address.
		/// </summary>
		public virtual string ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			var body = new System.Text.StringBuilder();

			Managers.HtmlExportManager.WriteLabelRow("divReportRowData", "Type", Name, body);
			Managers.HtmlExportManager.WriteLabelRow("divReportRowData", "Username", Managers.ConnectionTypeManager.GetHostUserName(connection, false), body);
			Managers.HtmlExportManager.WriteLabelRow("divReportRowData", "URL", Managers.ConnectionTypeManager.GetUrl(connection), body);

			return body.ToString();
		}
	}

	public class GroupConnectionTypeDescriptor : BaseEntryTypeDescriptor<GroupConnectionType>
	{
		public GroupConnectionTypeDescriptor(GroupConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		/// <summary>
		/// The group type a type picker's value stands for (the value itself, or its name).
		/// </summary>
		public static GroupConnectionType ToGroupConnectionType(object typeValue)
		{
			if (typeValue is GroupConnectionType)
			{
				return (GroupConnectionType)typeValue;
			}

			GroupConnectionType groupType;
			return typeValue != null && Enum.TryParse(typeValue.ToString(), true, out groupType) ? groupType : default(GroupConnectionType);
		}
	}

	public enum SyncConnectionType
	{
		AmazonEC2,
	}

	public class SessionToolConnectionTypeDescriptor : BaseEntryTypeDescriptor<SessionToolConnectionType>
	{
		public SessionToolConnectionTypeDescriptor(SessionToolConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}
	}

	/// <summary>
	/// A synchronizer: fills a data source from an outside inventory.
	/// </summary>
	public abstract class SyncTypeDescriptor : BaseEntryTypeDescriptor<SyncConnectionType>
	{
		protected SyncTypeDescriptor(SyncConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		public override string TypeID
		{
			get { return string.IsNullOrEmpty(SubType) ? "SYNC_" + ConnectionType : "SYNC_" + ConnectionType + SubType; }
		}

		/// <summary>
		/// Reads the source the synchronizer entry names and completes the result with what to add, delete or move.
		/// </summary>
		public abstract void Sync(SyncConnectionResult result, Connection connection);
	}

	public class DataSourceTypeDescriptor
	{
		public DataSourceTypeDescriptor(DataSourceType dataSourceType, string name, Type dataSourceClass)
		{
			DataSourceType = dataSourceType;
			Name = name;
			DataSourceClass = dataSourceClass;
		}

		public DataSourceType DataSourceType { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// The class of the data source; null when this build has none for the type.
		/// </summary>
		public Type DataSourceClass { get; private set; }

		public bool IsAvailable
		{
			get { return DataSourceClass != null; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
	public class VPNTypeDescriptor : BaseEntryTypeDescriptor<VPNApplication>
	{
		public VPNTypeDescriptor(VPNApplication connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		/// <summary>The VPN application this type opens (its connection type).</summary>
		public VPNApplication Application
		{
			get { return ConnectionType; }
		}

		public string ApplicationSubType
		{
			get { return SubType; }
		}

		public IImage SmallImage
		{
			get { return DefaultSmallImage; }
		}

		public IImage LargeImage
		{
			get { return DefaultLargeImage; }
		}
	}
}
