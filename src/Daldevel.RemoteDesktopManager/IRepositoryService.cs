using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRepositoryService : IService
	{
		bool IsSupported { get; }
		bool RepositoryNameExists(String name, String repositoryId, ISecurityManager? manager);
	}
}
