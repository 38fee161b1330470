// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The session ended; discReason is the disconnection reason code.</summary>
	public class IMsTscAxEvents_OnDisconnectedEvent
	{
		public IMsTscAxEvents_OnDisconnectedEvent(int discReason)
		{
			this.discReason = discReason;
		}

		public int discReason;
	}
}
