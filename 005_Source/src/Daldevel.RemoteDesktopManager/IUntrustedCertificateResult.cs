// IUntrustedCertificateResult: what the dialog behind UIService returns (UntrustedCertificateResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IUntrustedCertificateResult
	{
		bool AlwaysTrust { get; set; }

		bool Canceled { get; set; }
	}
}
