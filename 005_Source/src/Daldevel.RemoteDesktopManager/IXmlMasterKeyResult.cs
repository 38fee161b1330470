// IXmlMasterKeyResult: what the dialog behind UIService returns (XmlMasterKeyResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IXmlMasterKeyResult
	{
		bool Canceled { get; set; }

		string MasterKey { get; set; }
	}
}
