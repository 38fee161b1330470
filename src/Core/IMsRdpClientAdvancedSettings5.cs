namespace Core
{
	/// <summary>Adds the redirection of local devices.</summary>
	public interface IMsRdpClientAdvancedSettings5 : IMsRdpClientAdvancedSettings4
	{
		bool RedirectDevices { get; set; }

		bool RedirectClipboard { get; set; }

		bool RedirectSmartCards { get; set; }

		bool RedirectPorts { get; set; }

		bool RedirectPrinters { get; set; }

		bool RedirectDrives { get; set; }
	}
}
