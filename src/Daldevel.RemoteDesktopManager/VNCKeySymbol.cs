namespace Daldevel.RemoteDesktopManager
{
	// The X11 key symbols that a VNC client sends (RFB KeyEvent), the modifier keys under the names the settings use.
	public enum VNCKeySymbol : uint
	{
		None = 0,
		Tab = 0xff09,
		XK_Shift_L = 0xffe1,
		XK_Shift_R = 0xffe2,
		XK_Control_L = 0xffe3,
		XK_Control_R = 0xffe4,
		XK_Meta_L = 0xffe7,
		XK_Meta_R = 0xffe8,
		XK_Alt_L = 0xffe9,
		XK_Alt_R = 0xffea,
		XK_Super_L = 0xffeb,
		XK_Super_R = 0xffec,

		ShiftLeft = XK_Shift_L,
		ShiftRight = XK_Shift_R,
		CtrlLeft = XK_Control_L,
		CtrlRight = XK_Control_R,
		AltLeft = XK_Alt_L,
		AltRight = XK_Alt_R,
		CommandLeft = XK_Super_L,
		CommandRight = XK_Super_R,
		MetaLeft = XK_Meta_L,
		MetaRight = XK_Meta_R,
	}
}
