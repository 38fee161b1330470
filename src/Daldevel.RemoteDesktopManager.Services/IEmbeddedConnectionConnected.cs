using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public interface IEmbeddedConnectionConnected
	{
		Connection Connection { get; }

		bool HasEmbeddedView { get; }

		int Index { get; }

		bool IsConnected { get; }

		OpenConnectionMode OpenConnectionMode { get; }

		DateTime StartTime { get; }

		string Title { get; }
	}
}
