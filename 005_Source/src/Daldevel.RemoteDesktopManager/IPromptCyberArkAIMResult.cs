// IPromptCyberArkAIMResult: what the dialog behind UIService returns (PromptCyberArkAIMResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IPromptCyberArkAIMResult
	{
		bool Canceled { get; set; }

		string Result { get; set; }
	}
}
