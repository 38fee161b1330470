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
