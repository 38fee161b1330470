using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IPrivateConnectionService : IService
	{
		Connection[] Connections { get; }
		Connection[] CredentialsAndCredentialDataEntries { get; }
		bool IsCurrent { get; }
		bool IsSupported { get; }
		void SaveConnectionContent(string content);
	}
}
