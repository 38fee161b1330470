// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The client met a fatal error.</summary>
	public class IMsTscAxEvents_OnFatalErrorEvent
	{
		public IMsTscAxEvents_OnFatalErrorEvent(int errorCode)
		{
			this.errorCode = errorCode;
		}

		public int errorCode;
	}
}
