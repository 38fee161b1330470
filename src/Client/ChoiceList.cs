using System;
using System.Collections.Generic;

namespace Client
{
	public class ChoiceList
	{
		private int selectedIndex = -1;

		public List<string> Items { get; } = new List<string>();

		/// <summary>The index of the choice picked; -1 when none.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				var index = value >= 0 && value < Items.Count ? value : -1;
				if (index == selectedIndex)
				{
					return;
				}

				selectedIndex = index;
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public string SelectedItem
		{
			get { return selectedIndex >= 0 ? Items[selectedIndex] : null; }
		}

		public event EventHandler SelectedIndexChanged;
	}
}
