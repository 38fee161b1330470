using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PMProTokenModel")]
	public class PMProTokenModel : NSObject
	{
		public PMProTokenModel(PMProToken pmProToken)
		{
			PmProToken = pmProToken ?? new PMProToken();
		}

		public PMProToken PmProToken { get; private set; }

		[Export("name")]
		public string Name
		{
			get { return PmProToken.Name; }
			set
			{
				WillChangeValue("name");
				PmProToken.Name = value;
				DidChangeValue("name");
			}
		}

		[Export("url")]
		public string Url
		{
			get { return PmProToken.Url; }
			set
			{
				WillChangeValue("url");
				PmProToken.Url = value;
				DidChangeValue("url");
			}
		}

		[Export("token")]
		public string Token
		{
			get { return PmProToken.Token; }
			set
			{
				WillChangeValue("token");
				PmProToken.Token = value;
				DidChangeValue("token");
			}
		}

		[Export("UserName")]
		public string UserName
		{
			get { return PmProToken.UserName; }
			set
			{
				WillChangeValue("UserName");
				PmProToken.UserName = value;
				DidChangeValue("UserName");
			}
		}

		[Export("Workstation")]
		public string Workstation
		{
			get { return PmProToken.Workstation; }
			set
			{
				WillChangeValue("Workstation");
				PmProToken.Workstation = value;
				DidChangeValue("Workstation");
			}
		}
	}
}
