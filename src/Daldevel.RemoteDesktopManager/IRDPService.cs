using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRDPService : IService
	{
		string BuildCredentialTarget(string host);
		int GetAuthentificationLevelIntValue(AuthentificationLevel authentificationLevel);
		int GetColorIntValue(ScreenColor screenColor);
		int GetKeyboardHookIntValue(KeyboardHook keyboardHook);
		int GetKeyboardLayoutId(string keyboardLayout);
		string GetRdpPluginDlls();
		int GetSoundHookIntValue(SoundHook soundHook);
		int ToClientProtocolSpec(string clientSpec);
		int ToClientProtocolSpec(Business.RDPClientSpec clientSpec);
	}
}
