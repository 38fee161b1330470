// ProgramGlobals: the state of the running program shared by its windows (Program.Globals).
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
