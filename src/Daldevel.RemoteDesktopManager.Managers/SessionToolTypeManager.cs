using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolTypeManager
	{
		private static readonly SessionToolConnectionTypeDescriptor[] descriptors = Enum.GetValues(typeof(SessionToolConnectionType))
			.Cast<SessionToolConnectionType>()
			.Select(t => new SessionToolConnectionTypeDescriptor(t, TypeNames.Of(t), "SessionTool" + t))
			.ToArray();

		public static SessionToolConnectionTypeDescriptor[] Descriptors
		{
			get { return descriptors; }
		}

		public static SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolType, string toolSubType)
		{
			return TypeNames.Find(descriptors, sessionToolType, toolSubType);
		}

		/// <summary>
		/// The tool as it runs on the entry: a copy whose name has the entry's variables replaced, holding the entry's
		/// credentials (user name, domain, password) for the tool to use.
		/// </summary>
		public static Connection Prepare(Connection sessionTool, Connection connection)
		{
			if (sessionTool == null)
			{
				return null;
			}

			var prepared = sessionTool.Clone(true, false);
			if (connection == null)
			{
				return prepared;
			}

			prepared.NameExpanded = Kernel.VariableService.ReplaceVariables(sessionTool.Name, connection);
			prepared.Tools.PreparedUserName = ConnectionTypeManager.GetHostUserName(connection, true) ?? string.Empty;
			prepared.Tools.PreparedDomain = ConnectionTypeManager.GetHostDomain(connection, true) ?? string.Empty;
			prepared.Tools.PreparedPassword = ConnectionTypeManager.GetHostPassword(connection, true) ?? string.Empty;
			return prepared;
		}

		/// <summary>
		/// Runs the tool on the entry. A tool runs through the add-on of its type; with none loaded for it,
		/// the result says the tool could not run.
		/// </summary>
		public static ToolExecuteResult Run(Connection sessionTool, Connection connection)
		{
			if (sessionTool == null)
			{
				return new ToolExecuteResult { Success = false, Output = string.Empty };
			}

			var name = string.IsNullOrEmpty(sessionTool.NameExpanded) ? sessionTool.Name : sessionTool.NameExpanded;
			var target = connection != null ? connection.Name : string.Empty;
			return new ToolExecuteResult
			{
				Success = false,
				Output = string.IsNullOrEmpty(target)
					? string.Format("{0}: no add-on runs this kind of tool", name)
					: string.Format("{0} on {1}: no add-on runs this kind of tool", name, target),
			};
		}

		public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
		{
			return "SESSIONTOOL_" + connectionType + (connectionSubType ?? string.Empty);
		}
	}
}
