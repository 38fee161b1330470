// Stands in for the host's keyboard simulator (macOS posts key events through Quartz): keeps the keystrokes it is asked to send, in order (typed text is not logged: macros carry passwords).
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;

namespace Client
{
	public class MacKeyboardSimulator : BaseKeyboardSimulator
	{
		private readonly List<string> _keystrokes = new List<string>();

		/// <summary>
		/// The keystrokes sent so far ("down:X", "up:X", "char:c").
		/// </summary>
		public IList<string> Keystrokes
		{
			get { return _keystrokes; }
		}

		public override void KeyDown(VirtualKeyCode keyCode)
		{
			Record("down:" + keyCode);
		}

		public override void KeyUp(VirtualKeyCode keyCode)
		{
			Record("up:" + keyCode);
		}

		protected override void TypeCharacter(char character)
		{
			Record("char:" + character);
		}

		private void Record(string keystroke)
		{
			lock (_keystrokes)
			{
				_keystrokes.Add(keystroke);
			}
		}
	}
}
