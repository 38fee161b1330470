using AppKit;

namespace Client
{
	public static class KeyConversionHelper
	{
		private static readonly uint[] page0 = BuildPage0();
		private static readonly uint[] page1 = new uint[128];
		private static readonly uint[] page3 = new uint[128];
		private static readonly uint[] page4 = new uint[128];
		private static readonly uint[] page5 = new uint[64];
		private static readonly uint[] page6 = new uint[128];
		private static readonly uint[] pagee = new uint[128];
		private static readonly uint[] page30 = new uint[128];
		private static readonly uint[] pagef6 = new uint[64];
		private static readonly uint[] pagef7 = BuildPageF7();

		/// <summary>U+0000 to U+00FF: control characters as their keys, Latin-1 as itself.</summary>
		public static uint[] GetPage0() { return page0; }

		/// <summary>U+0100 to U+017F (Latin Extended-A).</summary>
		public static uint[] GetPage1() { return page1; }

		/// <summary>U+0380 to U+03FF (Greek).</summary>
		public static uint[] GetPage3() { return page3; }

		/// <summary>U+0400 to U+047F (Cyrillic).</summary>
		public static uint[] GetPage4() { return page4; }

		/// <summary>U+05C0 to U+05FF (Hebrew letters).</summary>
		public static uint[] GetPage5() { return page5; }

		/// <summary>U+0600 to U+067F (Arabic).</summary>
		public static uint[] GetPage6() { return page6; }

		/// <summary>U+0E00 to U+0E7F (Thai).</summary>
		public static uint[] GetPagee() { return pagee; }

		/// <summary>U+3080 to U+30FF (Kana).</summary>
		public static uint[] GetPage30() { return page30; }

		/// <summary>U+F600 to U+F63F (private use): no keys.</summary>
		public static uint[] GetPagef6() { return pagef6; }

		/// <summary>U+F700 to U+F77F: the function keys of AppKit (arrows, F1-F35, Home, End...).</summary>
		public static uint[] GetPagef7() { return pagef7; }

		/// <summary>
		/// The key symbol of the key of the event, its letter in lower case (as the key is named whatever the modifiers);
		/// 0 when the event has no character.
		/// </summary>
		public static uint GetAsciiKey(NSEvent theEvent)
		{
			var characters = theEvent == null ? null : theEvent.CharactersIgnoringModifiers;
			if (string.IsNullOrEmpty(characters))
				return 0;

			var c = char.ToLowerInvariant(characters[0]);
			if (c < 0x100)
				return page0[c];
			if (c >= 0xF700 && c < 0xF780)
				return pagef7[c & 0x7f];

			return (uint)(c + 0x01000000);
		}

		private static uint[] BuildPage0()
		{
			var page = new uint[256];
			for (var c = 0x20; c < 0x7f; c++)
				page[c] = (uint)c;
			for (var c = 0xa0; c < 0x100; c++)
				page[c] = (uint)c;

			page[0x03] = 0xff8d;	// Enter (keypad)
			page[0x08] = 0xff08;	// BackSpace
			page[0x09] = 0xff09;	// Tab
			page[0x0a] = 0xff0d;	// Return
			page[0x0d] = 0xff0d;	// Return
			page[0x19] = 0xff09;	// back tab: Tab (with Shift held)
			page[0x1b] = 0xff1b;	// Escape
			page[0x7f] = 0xff08;	// the Mac "delete" key: BackSpace
			return page;
		}

		private static uint[] BuildPageF7()
		{
			var page = new uint[128];
			page[0x00] = 0xff52;	// Up
			page[0x01] = 0xff54;	// Down
			page[0x02] = 0xff51;	// Left
			page[0x03] = 0xff53;	// Right
			for (var n = 0; n < 35; n++)
				page[0x04 + n] = (uint)(0xffbe + n);	// F1 to F35
			page[0x27] = 0xff63;	// Insert
			page[0x28] = 0xffff;	// Delete (forward)
			page[0x29] = 0xff50;	// Home
			page[0x2a] = 0xff58;	// Begin
			page[0x2b] = 0xff57;	// End
			page[0x2c] = 0xff55;	// Page Up
			page[0x2d] = 0xff56;	// Page Down
			page[0x2e] = 0xff61;	// Print Screen
			page[0x2f] = 0xff14;	// Scroll Lock
			page[0x30] = 0xff13;	// Pause
			page[0x31] = 0xff15;	// Sys Req
			page[0x32] = 0xff6b;	// Break
			page[0x34] = 0xff69;	// Stop (Cancel)
			page[0x35] = 0xff67;	// Menu
			page[0x38] = 0xff61;	// Print
			page[0x39] = 0xff0b;	// Clear
			page[0x41] = 0xff60;	// Select
			page[0x42] = 0xff62;	// Execute
			page[0x43] = 0xff65;	// Undo
			page[0x44] = 0xff66;	// Redo
			page[0x45] = 0xff68;	// Find
			page[0x46] = 0xff6a;	// Help
			page[0x47] = 0xff7e;	// Mode switch
			return page;
		}
	}
}
