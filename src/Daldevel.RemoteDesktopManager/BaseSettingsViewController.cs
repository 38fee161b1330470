using System;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BaseSettingsViewController")]
	public partial class BaseSettingsViewController : BaseViewController
	{
		#region Fields

		private ConnectionModel _connectionModel;
		private ConnectionEditMode _connectionEditMode;
		private bool _isEditable = true;
		private bool _vpnEnabled;

		#endregion

		#region Constructors

		public BaseSettingsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseSettingsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseSettingsViewController(IConnectionTypeDescriptor descriptor, string nibName, NSBundle bundle)
			: base(nibName, bundle)
		{
			ConnectionTypeDescriptor = descriptor;
		}

		#endregion

		#region Properties

		/// <summary>The entry type this page edits.</summary>
		public IConnectionTypeDescriptor ConnectionTypeDescriptor { get; private set; }

		/// <summary>The edited entry, wrapped for bindings.</summary>
		[Export("ConnectionModel")]
		public ConnectionModel ConnectionModel
		{
			get
			{
				return _connectionModel;
			}
			set
			{
				WillChangeValue("ConnectionModel");
				WillChangeValue("Connection");
				WillChangeValue("connectionModel");
				WillChangeValue("model");
				WillChangeValue("Model");
				_connectionModel = value;
				DidChangeValue("Model");
				DidChangeValue("model");
				DidChangeValue("connectionModel");
				DidChangeValue("Connection");
				DidChangeValue("ConnectionModel");
			}
		}

		[Export("connectionModel")]
		public ConnectionModel ConnectionModelKey
		{
			get
			{
				return ConnectionModel;
			}
		}

		/// <summary>The edited entry's model under the key the tab pages bind to their owner's.</summary>
		[Export("Connection")]
		public ConnectionModel ConnectionKey
		{
			get
			{
				return ConnectionModel;
			}
			set
			{
				ConnectionModel = value;
			}
		}

		[Export("model")]
		public ConnectionModel ModelKey
		{
			get
			{
				return ConnectionModel;
			}
			set
			{
				ConnectionModel = value;
			}
		}

		[Export("Model")]
		public ConnectionModel Model
		{
			get
			{
				return ConnectionModel;
			}
		}

		/// <summary>The edited entry.</summary>
		public Connection Connection
		{
			get
			{
				return ConnectionModel?.Connection;
			}
		}

		[Export("ConnectionEditMode")]
		public ConnectionEditMode ConnectionEditMode
		{
			get
			{
				return _connectionEditMode;
			}
			set
			{
				WillChangeValue("ConnectionEditMode");
				_connectionEditMode = value;
				DidChangeValue("ConnectionEditMode");
				ConnectionEditModeChanged();
			}
		}

		/// <summary>Whether the entry is being created (not yet saved).</summary>
		public bool IsNew { get; set; }

		[Export("isEditable")]
		public bool IsEditable
		{
			get
			{
				return _isEditable;
			}
			set
			{
				WillChangeValue("isEditable");
				_isEditable = value;
				DidChangeValue("isEditable");
			}
		}

		/// <summary>Whether the page edits the VPN of the entry rather than its session.</summary>
		[Export("vpnEnabled")]
		public bool VpnEnabled
		{
			get
			{
				return _vpnEnabled;
			}
			set
			{
				WillChangeValue("vpnEnabled");
				_vpnEnabled = value;
				DidChangeValue("vpnEnabled");
			}
		}

		#endregion

		#region Virtuals

		/// <summary>Shows <paramref name="connection"/> in the page.</summary>
		public virtual void LoadConnectionInControls(Connection connection)
		{
			ConnectionModel = connection != null ? new ConnectionModel(connection) : null;
		}

		/// <summary>Writes what the page holds that the bindings did not write into <paramref name="connection"/>.</summary>
		public virtual void SaveConnectionFromControls(Connection connection)
		{
		}

		/// <summary>Saves the page for an entry of the given type; false when it cannot be saved.</summary>
		public virtual bool SaveConnectionFromControls(Connection connection, ConnectionType connectionType, string connectionSubType)
		{
			if (connection == null)
			{
				return false;
			}

			SaveConnectionFromControls(connection);

			return true;
		}

		/// <summary>Puts the page's settings back to the type's defaults.</summary>
		public virtual void SetToDefault()
		{
		}

		protected virtual void ConnectionEditModeChanged()
		{
		}

		#endregion
	}
}
