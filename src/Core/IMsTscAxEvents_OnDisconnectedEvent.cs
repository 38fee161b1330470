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
