// ModelBinder: binds the columns of a table to the properties of the rows of its array controller.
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
	}
}
