// The dialog (or tab) that hosts an entry's editing page: the page itself, with the sidebar and the general tab around it.
using System;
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
			View = view;
		}

		/// <summary>The page validates and writes its values into the entry; a read-only host has nothing to save.</summary>
		public override bool OnBeforeOKClick()
		{
			if (IsReadOnly)
			{
				return true;
			}

			return ConnectionViewController.OnBeforeOKClick();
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
