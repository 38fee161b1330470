namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalFoldersResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		public PassPortalFolder[] Folders { get; set; }
	}
}
