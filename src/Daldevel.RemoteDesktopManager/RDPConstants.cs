namespace Daldevel.RemoteDesktopManager
{
	public static class RDPConstants
	{
		// Keyboard event flags (TS_KEYBOARD_EVENT, MS-RDPBCGR 2.2.8.1.1.3.1.1.1).
		public const int KBD_FLAGS_EXTENDED = 0x0100;
		public const int KBD_FLAGS_DOWN = 0x4000;
		public const int KBD_FLAGS_RELEASE = 0x8000;

		/// <summary>The bit FreeRDP sets on a scancode that needs the extended prefix (0xE0).</summary>
		public const uint KBDEXT = 0x0100;

		// Pointer event flags (TS_POINTER_EVENT, MS-RDPBCGR 2.2.8.1.1.3.1.1.3).
		public const int PTRFLAGS_WHEEL_NEGATIVE = 0x0100;
		public const int PTRFLAGS_WHEEL = 0x0200;
		public const int PTRFLAGS_MOVE = 0x0800;
		public const int PTRFLAGS_LBUTTON = 0x1000;
		public const int PTRFLAGS_RBUTTON = 0x2000;
		public const int PTRFLAGS_MBUTTON = 0x4000;
		public const int PTRFLAGS_DOWN = 0x8000;

		/// <summary>The keycode set of GetVirtualKeyCodeFromKeycode for Apple keycodes (macOS key code + 8).</summary>
		public const uint KEYCODE_TYPE_APPLE = 0x00000001;

		// macOS virtual key codes (Carbon kVK_*).
		public const uint APPLE_VK_ISO_Section = 0x0A;
		public const uint APPLE_VK_ANSI_Grave = 0x32;
		public const uint APPLE_VK_CapsLock = 0x39;

		// Physical layouts of Apple keyboards.
		public const int APPLE_KEYBOARD_TYPE_ANSI = 0;
		public const int APPLE_KEYBOARD_TYPE_ISO = 1;
		public const int APPLE_KEYBOARD_TYPE_JIS = 2;

		private const int FirstAppleKeyboardProductId = 0x200;
		private const int LastAppleKeyboardProductId = 0x26A;

		/// <summary>The layout of each Apple keyboard (vendor 0x05AC), indexed by product id - 0x200.</summary>
		public static readonly int[] APPLE_KEYBOARDS = CreateAppleKeyboards();

		private static int[] CreateAppleKeyboards()
		{
			int[] keyboards = new int[LastAppleKeyboardProductId - FirstAppleKeyboardProductId + 1];
			int[] isoProducts =
			{
				0x205, 0x20B, 0x20F, 0x215, 0x218, 0x21B, 0x21E, 0x221, 0x224, 0x22A, 0x22D, 0x231, 0x237, 0x23A,
				0x240, 0x243, 0x246, 0x24A, 0x24D, 0x250, 0x253, 0x256, 0x25A, 0x263
			};
			int[] jisProducts =
			{
				0x206, 0x20D, 0x216, 0x219, 0x21C, 0x21F, 0x222, 0x225, 0x22B, 0x22E, 0x232, 0x238, 0x23B, 0x241,
				0x244, 0x247, 0x24B, 0x24E, 0x251, 0x254, 0x257, 0x25B, 0x264
			};
			for (int i = 0; i < keyboards.Length; i++)
			{
				keyboards[i] = APPLE_KEYBOARD_TYPE_ANSI;
			}
			foreach (int productId in isoProducts)
			{
				keyboards[productId - FirstAppleKeyboardProductId] = APPLE_KEYBOARD_TYPE_ISO;
			}
			foreach (int productId in jisProducts)
			{
				keyboards[productId - FirstAppleKeyboardProductId] = APPLE_KEYBOARD_TYPE_JIS;
			}
			return keyboards;
		}
	}
}
