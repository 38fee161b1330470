namespace Daldevel.RemoteDesktopManager.Business
{
	public class HtmlDiscoverResult
	{
		public bool Discovered { get; set; }

		public string FormId { get; set; } = string.Empty;

		public string UserNameControlId { get; set; } = string.Empty;

		public string PasswordControlId { get; set; } = string.Empty;

		public string SubmitControlId { get; set; } = string.Empty;
	}
}
