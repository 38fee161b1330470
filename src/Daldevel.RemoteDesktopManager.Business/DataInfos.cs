namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Diagnostics;
	using System.Linq;

	public enum ConnectionEventType
	{
		None,
		BatchFile,
		PowerShellScript,
		PromptMessage,
		ExecuteMacroScript,
		CopyToClipboard,
	}

	public enum VariableMode
	{
		Session,
		Parent,
		CustomVariable,
		EntryVariable,
		EntryParent,
		Company,
		ComputerHardware,
		Customer,
		DatabasePath,
		Domain,
		Identity,
		Site,
		SoftwareList,
	}

	// What Security.CanAdd/CanEdit/CanDelete answer: allowed or not, and the groups that miss the right.
	public class CanSaveResult
	{
		public CanSaveResult(bool result)
		{
			this.Result = result;
		}

		public bool Result { get; private set; }

		public string[] MissingGroups { get; set; } = new string[0];

		public void ShowAccessDenied()
		{
			Kernel.UIService.ShowErrorMessage(Properties.MsgResources.AccessDenied);
		}
	}

	// One action run before or after a connection (ConnectionEvents.Get*Event).
	public class ConnectionEventInfo
	{
		public ConnectionEventType EventType { get; set; }

		public string CommandLine { get; set; } = string.Empty;

		public string CopyToClipboard { get; set; } = string.Empty;

		public Guid? MacroScriptConnectionID { get; set; }

		public bool Pause { get; set; }

		public string PromptMessage { get; set; } = string.Empty;

		public string ScriptFileName { get; set; } = string.Empty;

		public int Timeout { get; set; }

		public bool UseDefaultWorkingDirectory { get; set; }

		public bool WaitForExit { get; set; }
	}

	// A page of the handbook of an entry (markdown text).
	[Serializable]
	public class ConnectionHandbookPage
	{
		public string ID { get; set; } = Guid.NewGuid().ToString();

		public string ConnectionID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public string Data { get; set; } = string.Empty;

		public bool Default { get; set; }

		public DateTime ModifiedDate { get; set; } = DateTime.Now;

		public string ModifiedLoggedUsername { get; set; } = string.Empty;

		public string ModifiedUsername { get; set; } = string.Empty;

		public string DisplayName => string.IsNullOrEmpty(this.Name) ? Properties.UIResources.gbHandbook : this.Name;

		public string DisplayNameWithDefaultIndicator => this.Default ? this.DisplayName + " *" : this.DisplayName;

		public override string ToString()
		{
			return this.DisplayName;
		}
	}

	// A saved version of a handbook page.
	[Serializable]
	public class ConnectionHandbookPageHistory
	{
		public string ID { get; set; } = Guid.NewGuid().ToString();

		public string ConnectionID { get; set; } = string.Empty;

		public string ConnectionHandbookPageID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public string Data { get; set; } = string.Empty;

		public bool IsDeleted { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedLoggedUsername { get; set; } = string.Empty;

		public string ModifiedUsername { get; set; } = string.Empty;

		public string DisplayName => string.IsNullOrEmpty(this.Name) ? Properties.UIResources.gbHandbook : this.Name;

		public string HistoryTypeDescription => this.IsDeleted ? "Deleted" : "Modified";
	}

	public enum HandbookTemplateType
	{
		Default,
		CustomTemplate,
	}

	// A style sheet of the data source for the handbook pages.
	[Serializable]
	public class HandbookStyleSheet
	{
		public string ID { get; set; } = Guid.NewGuid().ToString();

		public string Data { get; set; } = string.Empty;
	}

	// A page template of the data source: the first text of a new handbook page.
	[Serializable]
	public class HandbookTemplate
	{
		public string ID { get; set; } = Guid.NewGuid().ToString();

		public string Data { get; set; } = string.Empty;
	}

	// The message and the user's comment that an action on an entry (copy, view password) logs.
	public class OpenSessionComment
	{
		public OpenSessionComment()
			: this(string.Empty, string.Empty)
		{
		}

		public OpenSessionComment(string message)
			: this(message, string.Empty)
		{
		}

		public OpenSessionComment(string message, string comment)
		{
			this.Message = message ?? string.Empty;
			this.Comment = comment ?? string.Empty;
		}

		public string Comment { get; set; }

		public string Message { get; set; }
	}

	// A comment added to the log of an entry.
	public class LogConnectionCommentInfo
	{
		public LogConnectionCommentInfo(Connection connection, string dataSourceID, string repositoryID, string message)
		{
			this.Connection = connection;
			this.DataSourceID = dataSourceID;
			this.RepositoryID = repositoryID;
			this.Message = message;
		}

		public string Comment { get; set; }

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public DateTime? EndDateTime { get; set; }

		public DateTime? EndDateTimeUtc { get; set; }

		public string Message { get; private set; }

		public string RepositoryID { get; private set; }

		public DateTime StartDateTime { get; set; }

		public DateTime StartDateTimeUtc { get; set; }
	}

	// The e-mail that the support, error and schema message views fill.
	public class EmailInfo
	{
	}

	// What opening the VPN of an entry gives: opened or not, the process, the dynamic port.
	public class VpnResult
	{
		public int DynamicPort { get; set; }

		public DefaultBoolean ForceLocalhost { get; set; }

		public bool Opened { get; set; }

		public Process Process { get; set; }
	}

	// A variable that the fields of an entry may hold ($NAME$); the default ones have a value.
	public class Variable
	{
		public Variable(string name, string description, params VariableMode[] modes)
		{
			this.Name = name;
			this.Description = description;
			this.Modes = modes.Length == 0 ? new[] { VariableMode.Session } : modes;
		}

		public string Description { get; set; }

		public string Key => this.Name;

		public VariableMode[] Modes { get; private set; }

		public string Name { get; private set; }

		public string Value { get; set; } = string.Empty;

		public string GetFormatedName(VariableMode mode)
		{
			return mode == VariableMode.Parent ? "$PARENT_" + this.Name + "$" : "$" + this.Name + "$";
		}

		public bool IsSupportedMode(VariableMode mode)
		{
			return this.Modes.Contains(mode);
		}
	}
}
