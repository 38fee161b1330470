namespace Daldevel.RemoteDesktopManager
{
	public interface IUntrustedCertificateResult
	{
		bool AlwaysTrust { get; set; }

		bool Canceled { get; set; }
	}
}
