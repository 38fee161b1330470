namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PowerState
	{
		On = 2,
		PowerOn = On,
		Off = 8,
		Reset = 10,
		PowerToBios = 100,
		ResetToBios = 101,
		PowerToFloppy = 102,
		ResetToFloppy = 103,
		PowerToCdRom = 104,
		ResetToCdRom = 105,
		PowerToPxe = 106,
		ResetToPxe = 107
	}
}
