namespace Daldevel.RemoteDesktopManager
{
	public interface IPromptCyberArkAIMResult
	{
		bool Canceled { get; set; }

		string Result { get; set; }
	}
}
