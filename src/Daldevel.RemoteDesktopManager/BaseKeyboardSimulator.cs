using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class BaseKeyboardSimulator
	{
		/// <summary>
		/// Presses a key down (without releasing it).
		/// </summary>
		public abstract void KeyDown(VirtualKeyCode keyCode);

		/// <summary>
		/// Releases a key.
		/// </summary>
		public abstract void KeyUp(VirtualKeyCode keyCode);

		/// <summary>
		/// Types one character as the keyboard would produce it.
		/// </summary>
		protected abstract void TypeCharacter(char character);

		/// <summary>
		/// Presses then releases a key.
		/// </summary>
		public virtual void KeyPress(VirtualKeyCode keyCode)
		{
			KeyDown(keyCode);
			KeyUp(keyCode);
		}

		/// <summary>
		/// Holds the modifiers down, presses the key, then releases the modifiers in reverse order.
		/// </summary>
		public virtual void ModifiedKeyStroke(IEnumerable<VirtualKeyCode> modifierKeyCodes, VirtualKeyCode keyCode)
		{
			var modifiers = new List<VirtualKeyCode>(modifierKeyCodes ?? new VirtualKeyCode[0]);

			foreach (var modifier in modifiers)
			{
				KeyDown(modifier);
			}

			KeyPress(keyCode);

			for (int i = modifiers.Count - 1; i >= 0; i--)
			{
				KeyUp(modifiers[i]);
			}
		}

		/// <summary>
		/// Types the text character by character.
		/// </summary>
		public virtual void SimulateTextEntry(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;

			foreach (char character in text)
			{
				TypeCharacter(character);
			}
		}
	}
}
