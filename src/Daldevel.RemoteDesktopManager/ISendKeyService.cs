using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISendKeyService : IService
	{
		void Send(string keys);
		void Send(string sequence, int delay, int commandDelay, Connection connection, bool includePassword);
		void SendEnter();
	}
}
