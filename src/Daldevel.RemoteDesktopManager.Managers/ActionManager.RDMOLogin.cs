namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>Signs in to the cloud, prompting only when no session can be resumed.</summary>
		public static bool RDMOLogin()
		{
			return RDMOLogin(false);
		}
	}
}
