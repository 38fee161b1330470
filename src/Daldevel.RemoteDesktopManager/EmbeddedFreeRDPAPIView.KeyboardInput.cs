namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedFreeRDPAPIView
	{
		/// <summary>Presses the key (scancode) while a modifier key is held, each with its keyboard flags.</summary>
		internal void SendKeyboardEvent(uint scanCode, uint modifierScanCode, int flags, int modifierFlags)
		{
			this.SendKeyWithModifier(scanCode, modifierScanCode, flags, modifierFlags);
		}

		/// <summary>Types the text in the session.</summary>
		internal void SendText(string text)
		{
			this.SendUnicodeString(text);
		}

		/// <summary>Windows + Z: the app bar.</summary>
		internal void SendRemoteSessionActionAppBar()
		{
			this.SendWinZ();
		}

		/// <summary>Windows + Tab: the application switcher.</summary>
		internal void SendRemoteSessionActionAppSwitch()
		{
			this.SendWinTab();
		}

		/// <summary>Windows + C: the charms.</summary>
		internal void SendRemoteSessionActionCharms()
		{
			this.SendWinC();
		}

		/// <summary>The Windows key: the start screen.</summary>
		internal void SendRemoteSessionActionStartScreen()
		{
			this.SendWindowsKey();
		}
	}
}
