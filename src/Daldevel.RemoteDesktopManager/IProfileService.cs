using System;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IProfileService : IService
	{
		bool IsEnabled { get; }
		bool IsProfilerLevel(ProfilerLevel level);
		void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Normal);
	}
}
