// IRepositoryService: the service interface that RepositoryService implements and callers reach through Kernel.RepositoryService.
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
