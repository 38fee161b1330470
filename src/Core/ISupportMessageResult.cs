namespace Core
{
	using Daldevel.RemoteDesktopManager.Business;

	public interface ISupportMessageResult
	{
		bool Canceled { get; set; }

		EmailInfo EmailInfo { get; set; }

		bool SendDataSourceInfo { get; set; }

		bool SendDiagnostic { get; set; }
	}
}
