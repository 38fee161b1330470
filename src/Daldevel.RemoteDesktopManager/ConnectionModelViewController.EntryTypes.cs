using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionModelViewController
	{
		/// <summary>The layout the dashboards keep between runs.</summary>
		protected static OptionExtension OptionExtension
		{
			get { return OptionManager.OptionExtension; }
		}

		/// <summary>The main menu, whose items the dashboards show as actions.</summary>
		protected static MainMenuManager MainMenuManager
		{
			get { return App.MainMenuManager; }
		}

		/// <summary>The entry shown is a document.</summary>
		public bool IsDocumentSelected
		{
			get { return IsConnectionType(ConnectionType.Document); }
		}

		/// <summary>The entry shown is a contact.</summary>
		public bool IsContactSelected
		{
			get { return IsConnectionType(ConnectionType.Contact); }
		}

		/// <summary>The entry shown is a credential.</summary>
		public bool IsCredentialSelected
		{
			get { return IsConnectionType(ConnectionType.Credential); }
		}

		/// <summary>The entry shown is a session tool (macro, script).</summary>
		public bool IsSessionToolSelected
		{
			get { return IsConnectionType(ConnectionType.SessionTool); }
		}

		/// <summary>The entry shown is a smart folder: a folder that lists the entries matching its name or tags.</summary>
		public bool IsSmartFolderSelected
		{
			get
			{
				if (!IsGroupSelected)
				{
					return false;
				}

				var smartFolder = ConnectionModel.Connection.SmartFolder;
				return smartFolder != null && (!string.IsNullOrEmpty(smartFolder.NameToSearch) || !string.IsNullOrEmpty(smartFolder.TagsToSearch));
			}
		}

		private bool IsConnectionType(ConnectionType connectionType)
		{
			return IsConnectionSelected && ConnectionModel.Connection.ConnectionType == connectionType;
		}
	}
}
