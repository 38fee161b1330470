namespace Daldevel.RemoteDesktopManager
{
	public class ProgramGlobals
	{
		private readonly ProgramJumpGlobals jump = new ProgramJumpGlobals();

		/// <summary>
		/// What the actions that jump from a session to its entry (locate in the entry list) work on.
		/// </summary>
		public ProgramJumpGlobals Jump
		{
			get { return jump; }
		}
	}
}
