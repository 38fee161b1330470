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
