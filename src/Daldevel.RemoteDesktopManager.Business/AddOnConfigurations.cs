using System;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class TextConfiguration : AddOnConfiguration<TextConfiguration>
	{
		public bool EditOnOpen { get; set; }
	}

	[Serializable]
	public class WindowsExplorerConfiguration : AddOnConfiguration<WindowsExplorerConfiguration>
	{
		public string Domain { get; set; }

		public string Folder { get; set; }

		public string Host { get; set; }

		public string Password { get; set; }

		public bool UseRemote { get; set; }

		public string UserName { get; set; }
	}

	[Serializable]
	public class VmrcConfiguration : AddOnConfiguration<VmrcConfiguration>
	{
		public string Domain { get; set; }

		public string Hostname { get; set; }

		public string Password { get; set; }

		public bool PromptForVMName { get; set; }

		// Opens the console in full screen (the add-on saves it under this name).
		public bool Fullsreen { get; set; }

		public string UserName { get; set; }

		public string VMid { get; set; }

		public string VMName { get; set; }

		public VMWareConsoleType VMWareConsole { get; set; } = VMWareConsoleType.VMRC;
	}
}

namespace Daldevel.RemoteDesktopManager
{
	public enum VMWareConsoleType
	{
		VMRC,
		Vmrc = VMRC,
		VMRCWithDisplayName,
		VMWareRemoteConsoleVersion2d5Or5d0,
		VMWarePlayer,
		VirtualYouWorkstation,
	}
}
