// HtmlDiscoverResult: the login form found on a web page: the form and its user name, password and submit controls
// (each by its id, else its name).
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
