// A text a dialog shows (a text field's value), as the dialog's caller sets and reads it.
using System;

namespace Client
{
	public class TextHolder
	{
		private string text = string.Empty;

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? string.Empty;
				TextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler TextChanged;
	}
}
