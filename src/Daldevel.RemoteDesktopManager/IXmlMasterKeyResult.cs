namespace Daldevel.RemoteDesktopManager
{
	public interface IXmlMasterKeyResult
	{
		bool Canceled { get; set; }

		string MasterKey { get; set; }
	}
}
