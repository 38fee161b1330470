using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionHostViewController")]
	public class ConnectionHostViewController : BaseViewController, IEmbeddedView
	{
		#region Fields

		private string _text;

		#endregion

		#region Constructors

		public ConnectionHostViewController(BaseConnectionViewController connectionViewController, Connection connection, ConnectionOverrideMode overrideMode = ConnectionOverrideMode.Default, ConnectionEditMode editMode = ConnectionEditMode.Default, bool isNew = false)
			: this(connectionViewController, connection, connection != null ? connection.ConnectionType : ConnectionType.Group, overrideMode, editMode, isNew)
		{
		}

		public ConnectionHostViewController(BaseConnectionViewController connectionViewController, Connection connection, ConnectionType connectionType, ConnectionOverrideMode overrideMode, ConnectionEditMode editMode, bool isNew)
		{
			ConnectionViewController = connectionViewController ?? throw new ArgumentNullException(nameof(connectionViewController));
			ConnectionViewController.ConnectionEditMode = editMode;
			ConnectionViewController.IsNew = isNew;
			Connection = connection;
			ConnectionType = connectionType;
			OverrideMode = overrideMode;
			EditMode = editMode;
			IsNew = isNew;
			ShowSidebar = true;
			HasGeneralTab = true;
			_text = connection != null ? connection.Name : null;
			AddChildViewController(connectionViewController);
		}

		#endregion

		#region Properties

		/// <summary>The page that edits the entry.</summary>
		public BaseConnectionViewController ConnectionViewController { get; private set; }

		public Connection Connection { get; private set; }

		/// <summary>The type the host shows the entry as (a credential editor shows an entry as its credentials).</summary>
		public ConnectionType ConnectionType { get; private set; }

		public ConnectionOverrideMode OverrideMode { get; private set; }

		public ConnectionEditMode EditMode { get; private set; }

		public bool IsNew { get; private set; }

		/// <summary>The sidebar (the list of the entry's settings pages) is shown.</summary>
		public bool ShowSidebar { get; set; }

		/// <summary>The general tab (name, folder, description) is shown above the page.</summary>
		public bool HasGeneralTab { get; set; }

		/// <summary>The settings editor of the entry's type; null when the type has none.</summary>
		public BaseSettingsViewController SettingsViewController { get; private set; }

		/// <summary>The user may change the type of the entry.</summary>
		public bool CanChangeType { get; set; }

		public bool IsReadOnly
		{
			get { return EditMode == ConnectionEditMode.ReadOnly || EditMode == ConnectionEditMode.Readonly; }
		}

		#endregion

		#region View

		public override void LoadView()
		{
			var view = new BaseView();
			view.AddSubview(ConnectionViewController.View);

			SettingsViewController = CreateSettingsController();
			if (SettingsViewController != null)
			{
				SettingsViewController.ConnectionModel = ConnectionViewController.ConnectionModel;
				SettingsViewController.IsNew = IsNew;
				SettingsViewController.ConnectionEditMode = EditMode;
				SettingsViewController.IsEditable = !IsReadOnly;
				AddChildViewController(SettingsViewController);
				view.AddSubview(SettingsViewController.View);
			}

			View = view;
		}

		/// <summary>
		/// The page and the type's editor validate and write their values into the entry; a read-only host has nothing
		/// to save.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (IsReadOnly)
			{
				return true;
			}

			if (!ConnectionViewController.OnBeforeOKClick())
			{
				return false;
			}

			if (SettingsViewController == null)
			{
				return true;
			}

			var connection = ConnectionViewController.Connection;
			return SettingsViewController.OnBeforeOKClick()
				&& SettingsViewController.SaveConnectionFromControls(connection, connection.ConnectionType, connection.ConnectionSubType);
		}

		/// <summary>
		/// The editor of the entry's type, as the host shows it: the entry of an add-on session is edited by the class
		/// marked for its add-on; any other by the class marked for the descriptor of its type value (the session type,
		/// or the credential, data entry, folder, contact, document, VPN, synchronizer or session tool kind).
		/// </summary>
		private BaseSettingsViewController CreateSettingsController()
		{
			var connection = ConnectionViewController.Connection;
			if (connection == null)
			{
				return null;
			}

			if (ConnectionType == ConnectionType.AddOn)
			{
				var addOnDescriptor = Managers.ConnectionTypeManager.Find(connection) as AddOnConnectionTypeDescriptor;
				var addOnEditor = addOnDescriptor?.SessionAddOn == null ? null : EditorTypes
					.FirstOrDefault(t => t.GetCustomAttributes(typeof(EditorForAddOnAttribute), false).Cast<EditorForAddOnAttribute>().Any(a => a.AddOnType == addOnDescriptor.SessionAddOn.GetType()));
				return addOnEditor == null ? null : (BaseSettingsViewController)Activator.CreateInstance(addOnEditor, addOnDescriptor);
			}

			var typeValue = GetTypeValue(connection);
			foreach (var editorType in EditorTypes)
			{
				foreach (EditorForTypeDescriptorAttribute attribute in editorType.GetCustomAttributes(typeof(EditorForTypeDescriptorAttribute), false))
				{
					var descriptor = GetDescriptor(attribute.DescriptorType);
					if (descriptor != null && Equals(descriptor.TypeValue, typeValue)
						&& (string.IsNullOrEmpty(descriptor.SubType) || string.Equals(descriptor.SubType, connection.ConnectionSubType, StringComparison.OrdinalIgnoreCase)))
					{
						return (BaseSettingsViewController)Activator.CreateInstance(editorType, descriptor);
					}
				}
			}

			return null;
		}

		/// <summary>The value the entry's type has among the descriptors of its kind.</summary>
		private object GetTypeValue(Connection connection)
		{
			switch (ConnectionType)
			{
				case ConnectionType.Credential:
					return connection.Credentials.CredentialType;
				case ConnectionType.DataEntry:
					return connection.DataEntry.CommonConnectionType();
				case ConnectionType.Group:
					return connection.GroupDetails.GroupType;
				case ConnectionType.Contact:
					return connection.MetaInformation.ContactType;
				case ConnectionType.Document:
					return connection.Document.DocumentType;
				case ConnectionType.VPN:
					return connection.VPN.Application;
				case ConnectionType.Sync:
					return connection.Sync.SyncType;
				case ConnectionType.SessionTool:
					return connection.Tools.ConnectionType;
				default:
					return ConnectionType;
			}
		}

		private static Type[] editorTypes;
		private static readonly Dictionary<Type, IConnectionTypeDescriptor> Descriptors = new Dictionary<Type, IConnectionTypeDescriptor>();

		/// <summary>The program's settings editors that can be made for a descriptor (an add-on's editor, for its add-on's).</summary>
		private static Type[] EditorTypes
		{
			get
			{
				return editorTypes ?? (editorTypes = typeof(ConnectionHostViewController).Assembly.GetTypes()
					.Where(t => !t.IsAbstract && typeof(BaseSettingsViewController).IsAssignableFrom(t) && t.GetConstructors()
						.Select(c => c.GetParameters()).Any(p => p.Length == 1 && typeof(IConnectionTypeDescriptor).IsAssignableFrom(p[0].ParameterType)))
					.ToArray());
			}
		}

		/// <summary>One descriptor of each descriptor class an editor names.</summary>
		private static IConnectionTypeDescriptor GetDescriptor(Type descriptorType)
		{
			IConnectionTypeDescriptor descriptor;
			if (!Descriptors.TryGetValue(descriptorType, out descriptor))
			{
				descriptor = descriptorType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(descriptorType) as IConnectionTypeDescriptor : null;
				Descriptors[descriptorType] = descriptor;
			}

			return descriptor;
		}

		/// <summary>Writes the types chosen in the sidebar into the entry, when the host lets the type change.</summary>
		public void SaveSelectedType(System.Collections.Generic.IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
			if (!CanChangeType || selectedTypeDescriptors == null)
			{
				return;
			}

			ConnectionViewController.SaveSelectedType(selectedTypeDescriptors);
		}

		#endregion

		#region IEmbeddedView (the host shown in a tab)

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				if (EmbeddedContainer != null)
				{
					EmbeddedContainer.StandardTitle = value;
				}
			}
		}

		public EmbeddedConnectionResult ConnectionResult { get; private set; }

		public IFormConnectionContainer EmbeddedContainer { get; set; }

		public bool CanClose
		{
			get { return true; }
		}

		public bool IsConnected { get; private set; }

		public bool Connected
		{
			get { return IsConnected; }
		}

		public bool IsRDP
		{
			get { return false; }
		}

		public bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (connection != null && Connection == null)
			{
				Connection = connection;
			}

			if (Connection != null)
			{
				Text = Connection.Name;
			}

			return Connection != null;
		}

		public bool Connect()
		{
			IsConnected = true;
			return true;
		}

		public void Reconnect()
		{
			Connect();
		}

		public void Disconnecting()
		{
			IsConnected = false;
		}

		public void Terminate()
		{
			IsConnected = false;
		}

		public void SetControlStates()
		{
		}

		public void SaveOptions()
		{
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				EmbeddedContainer = null;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
