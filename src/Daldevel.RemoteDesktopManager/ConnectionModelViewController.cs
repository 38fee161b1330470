using System;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionModelViewController")]
	public partial class ConnectionModelViewController : BaseViewController
	{
		#region Fields

		private ConnectionModel _connectionModel;

		#endregion

		#region Constructors

		public ConnectionModelViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionModelViewController(NSCoder coder)
			: base(coder)
		{
		}

		public ConnectionModelViewController(string nibName)
			: base(nibName)
		{
		}

		#endregion

		#region Properties

		/// <summary>The entry shown.</summary>
		[Export("connectionModel")]
		public ConnectionModel ConnectionModel
		{
			get
			{
				return _connectionModel;
			}
			set
			{
				WillChangeValue("connectionModel");
				_connectionModel = value;
				DidChangeValue("connectionModel");
				ConnectionDidChange();
			}
		}

		/// <summary>An entry is shown.</summary>
		public bool IsConnectionSelected
		{
			get { return _connectionModel != null && _connectionModel.Connection != null; }
		}

		/// <summary>The entry shown is a folder.</summary>
		public bool IsGroupSelected
		{
			get { return IsConnectionSelected && _connectionModel.Connection.ConnectionType == Business.ConnectionType.Group; }
		}

		#endregion

		#region Virtuals

		/// <summary>Called after another entry is shown.</summary>
		protected virtual void ConnectionDidChange()
		{
		}

		/// <summary>Lays the pane out again, when it is shown (its tab selected).</summary>
		public virtual void UpdateLayout()
		{
			View.NeedsDisplay = true;
		}

		/// <summary>Keeps the pane's layout (selected tab, splitter) in the options; called when the pane goes away.</summary>
		public virtual void SaveOptions()
		{
		}

		#endregion
	}
}
