using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IApplicationService : IService
	{
		string ApplicationName { get; }
		IApplicationDescriptor Descriptor { get; }
		bool IsInternetConnected { get; }
		bool IsRemoteDesktopManager { get; }
		string RunningSinceText { get; }
		string Version { get; }
		int? InitializePhaseOne(string[] args);
		void InitializePhaseTwo(string[] args);
		int OpenOtherInstance(string[] args);
	}
}
