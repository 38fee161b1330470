// Part of the remote desktop client interface shaped after the Microsoft RDP ActiveX control (MSTSCLib), which the
// embedded RDP sessions drive; the FreeRDP client implements it.

namespace Core
{
	/// <summary>The client raised a warning.</summary>
	public class IMsTscAxEvents_OnWarningEvent
	{
		public IMsTscAxEvents_OnWarningEvent(int warningCode)
		{
			this.warningCode = warningCode;
		}

		public int warningCode;
	}
}
