using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static class ModelBinder
	{
		/// <summary>Adds a column named and sized as the binding says, showing the bound property of each arranged row.</summary>
		public static void BindColumn(NSTableView table, NSArrayController arrayController, ColumnBinding binding)
		{
			var column = new NSTableColumn(binding.Name) { Title = binding.HeaderText ?? string.Empty, Width = binding.Width };
			if (arrayController != null && !string.IsNullOrEmpty(binding.DataPropertyName))
			{
				column.Bind((NSString)"value", arrayController, "arrangedObjects." + binding.DataPropertyName, null);
			}

			table.AddColumn(column);
		}

		/// <summary>
		/// Keeps a group of radio buttons and the enum value at <paramref name="keyPath"/> of <paramref name="target"/> in
		/// step: the button of the current value is on, and choosing a button sets its value.
		/// </summary>
		public static void BindRadioButtonsToEnum(Dictionary<NSButton, int> buttons, NSObject target, string keyPath)
		{
			if (buttons == null || target == null || string.IsNullOrEmpty(keyPath))
			{
				return;
			}

			Action refresh = () =>
			{
				var current = target.ValueForKeyPath(new NSString(keyPath)) as NSNumber;
				foreach (var pair in buttons)
				{
					if (pair.Key != null)
					{
						pair.Key.State = current != null && current.Int32Value == pair.Value ? NSCellStateValue.On : NSCellStateValue.Off;
					}
				}
			};

			foreach (var pair in buttons)
			{
				if (pair.Key == null)
				{
					continue;
				}

				var value = pair.Value;
				pair.Key.Activated += (sender, e) =>
				{
					target.SetValueForKeyPath(NSNumber.FromInt32(value), new NSString(keyPath));
					refresh();
				};
			}

			target.AddObserver(keyPath, NSKeyValueObservingOptions.New, change => refresh());
			refresh();
		}
	}
}
