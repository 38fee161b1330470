namespace Client
{
	public static class ClientRDPBehavior
	{
		/// <summary>Windows key combinations stay on this computer.</summary>
		public const int InputEventsAtTheRemote = 0;

		/// <summary>Windows key combinations go to the remote computer at all times.</summary>
		public const int InputEventsAtAllTimes = 1;

		/// <summary>Windows key combinations go to the remote computer only in full screen.</summary>
		public const int InputEventsWhenUsingTheFullScreen = 2;

		/// <summary>audiomode 0: the sound of the remote session is played on this computer.</summary>
		public const int AudioPlayedOnTheRemote = 0;

		/// <summary>audiomode 1: the sound is left on the remote computer.</summary>
		public const int AudioPlayedOnTheClient = 1;

		/// <summary>audiomode 2: the sound is not played.</summary>
		public const int AudioDonNotPlay = 2;
	}
}
