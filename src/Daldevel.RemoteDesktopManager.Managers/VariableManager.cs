using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class VariableManager
	{
		/// <summary>
		/// A copy of the entry whose values have their variables replaced; level is the depth of the entry under the one exported.
		/// </summary>
		public static Connection ApplyVariables(bool forceResolve, bool promptForValues, Connection connection, int level = 0)
		{
			return Kernel.VariableService.ApplyVariables(forceResolve, promptForValues, connection);
		}

		/// <summary>
		/// Replaces the environment variables (%NAME%) only.
		/// </summary>
		public static string ExpandEnvironmentVariables(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			return Environment.ExpandEnvironmentVariables(value);
		}

		/// <summary>
		/// Replaces the environment variables and the default variables ($WINDOWS_USERNAME$, $DATE$, ...).
		/// </summary>
		public static string ExpandVariables(string value)
		{
			return Kernel.VariableService.ExpandVariables(value);
		}

		/// <summary>
		/// An ad hoc value (a host typed in quick connect) with the entry's variables replaced, URL-encoded when asked.
		/// </summary>
		public static string FormatAddhoc(string value, bool urlEncode, Connection connection, int level)
		{
			return Kernel.VariableService.ReplaceVariables(value, urlEncode, false, connection);
		}

		public static string ReplaceVariables(string value, Connection connection)
		{
			return Kernel.VariableService.ReplaceVariables(value, connection);
		}

		/// <summary>
		/// Replaces the entry's variables; the variable service asks nothing of the user, so canUserPromptIfRequired changes nothing.
		/// </summary>
		public static string ReplaceVariables(string value, Connection connection, bool canUserPromptIfRequired)
		{
			return Kernel.VariableService.ReplaceVariables(value, connection);
		}

		public static string ReplaceVariables(string value, Connection connection, int level, bool canUserPromptIfRequired)
		{
			return Kernel.VariableService.ReplaceVariables(value, connection);
		}

		/// <summary>
		/// The entry with the variables of its host replaced, once a VPN gave it its local (dynamic) port.
		/// </summary>
		public static Connection ResolveDynamicPortVariable(Connection connection)
		{
			if (connection == null)
				return null;

			connection.Host = Kernel.VariableService.ReplaceVariables(connection.Host, connection);
			return connection;
		}
	}
}
