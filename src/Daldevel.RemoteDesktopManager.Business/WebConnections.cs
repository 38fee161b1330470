namespace Daldevel.RemoteDesktopManager.Business
{
	public interface IWebConnection
	{
		double AutoFillDelay { get; }

		bool AutoFillLogin { get; }

		bool AutoSubmit { get; }

		WebCustomAutoFillHtmlItem[] CustomAutoFillHtmlItems { get; }

		string DomainControlId { get; }

		bool EnableAutoFillDelay { get; }

		string FormId { get; }

		string PasswordControlId { get; }

		int ResubmitTimeout { get; }

		string SubmitControlId { get; }

		bool SubmitWithoutUserName { get; }

		string UserNameControlId { get; }

		string WebBrowserDomain { get; }

		string WebBrowserPassword { get; }

		string WebBrowserUserName { get; }
	}

	public partial class WebConnection : IWebConnection
	{
		public bool AutoSubmit { get; set; }

		public bool SubmitWithoutUserName { get; set; }

		public string WebBrowserDomain
		{
			get { return Domain; }
		}

		public string WebBrowserPassword
		{
			get { return Password; }
		}

		public string WebBrowserUserName
		{
			get { return UserName; }
		}
	}

	public partial class CitrixConnection : WebConnection
	{
	}

	public partial class IDracConnection : WebConnection
	{
	}

	public partial class ILOConnection : WebConnection
	{
	}

	public partial class LogMeInConnection : WebConnection
	{
	}
}
