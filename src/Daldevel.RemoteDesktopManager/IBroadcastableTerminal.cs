using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public interface IBroadcastableTerminal
	{
		void SendInput(NSData data);
	}

	public interface IManagedBroadcastableTerminal
	{
		void Send(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode);
	}
}
