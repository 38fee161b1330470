using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// The result of starting an add-on's program: the process and the ID the opened session is known by.
	/// </summary>
	public class ExternalConnectionAddOnResult
	{
		public ExternalConnectionAddOnResult(Process process)
			: this(Guid.NewGuid(), process)
		{
		}

		public ExternalConnectionAddOnResult(Guid resultID, Process process)
		{
			ResultID = resultID;
			Process = process;
		}

		public Guid ResultID { get; private set; }

		public Process Process { get; private set; }
	}

	public interface ISessionAddOn3 : ISessionAddOn
	{
		ExternalConnectionAddOnResult ConnectExternal(string parameters, Connection connection);
	}
}
