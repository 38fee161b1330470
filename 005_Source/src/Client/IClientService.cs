// IClientService: the service interface that ClientService implements and callers reach through Kernel.ClientService.
using System;
using System.Linq;
using AppKit;
using Class.UI;
using Daldevel.RemoteDesktopManager.Decorators;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using RemoteDesktopManager;
using RemoteDesktopManager.DotNet;

namespace Client
{
	public interface IClientService : Daldevel.RemoteDesktopManager.IService
	{
	}
}
