using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using RemoteDesktopManager;

namespace Client
{
	public interface IClientService : Daldevel.RemoteDesktopManager.IService
	{
		IToolStripMenuItem[] GetEmbeddedMenuItems();

		void SetEmbeddedMenuControlStates();
	}
}
