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
