using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IVariableService : IService
	{
		EnvironmentVariable[] EnvironmentVariables { get; }
		List<Variable> Variables { get; }
		Connection ApplyVariables(bool forceResolve, bool promptForValues, Connection connection);
		string ExpandVariables(string value);
		IEnumerable<Variable> GetDefaultVariables();
		IEnumerable<Variable> GetParentVariables();
		string ReplaceParentVariables(string value, Connection connection, bool recursive);
		string ReplaceVariables(string value, Connection connection);
		string ReplaceVariables(string value, bool urlEncode, bool escape, Connection connection);
	}
}
