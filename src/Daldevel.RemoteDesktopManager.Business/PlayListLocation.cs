namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PlayListLocation
	{
		/// <summary>No play list chosen: nothing is added.</summary>
		Cancel,

		/// <summary>A play list kept by the application (the saved play lists).</summary>
		Temporary,

		/// <summary>A play list entry of the data source.</summary>
		OpenSession,

		/// <summary>A play list entry of the private vault.</summary>
		PrivateSessionsPrompt,
	}
}
