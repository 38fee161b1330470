using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class DialogHelper
	{
		/// <summary>
		/// Lets the user pick a keyboard layout among those of the known cultures; the id ("00000409") of the one picked.
		/// </summary>
		public static bool TrySelectKeyboardLayout(out string id)
		{
			id = null;

			var layouts = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
				.GroupBy(c => c.KeyboardLayoutId)
				.Select(g => g.OrderBy(c => c.Name).First())
				.OrderBy(c => c.DisplayName)
				.ToList();

			var table = new Core.DataTable();
			table.Columns.Add("ID");
			table.Columns.Add("Name");
			foreach (var culture in layouts)
			{
				table.Rows.Add(LayoutId(culture), culture.DisplayName);
			}

			var columns = new[] { new ColumnBinding { DataPropertyName = "Name", HeaderText = "Keyboard layout", Name = "colName", Width = 600f } };
			var selector = new SelectFromListViewController(table, columns, false);
			if (RunSheetForController(selector) == DialogResult.Cancel || selector.ListModel == null || selector.ListModel.SelectionIndexes == null || selector.ListModel.SelectionIndexes.Count == 0)
			{
				return false;
			}

			var index = (int)selector.ListModel.SelectionIndexes.FirstIndex;
			if (index < 0 || index >= layouts.Count)
			{
				return false;
			}

			id = LayoutId(layouts[index]);
			return true;
		}

		private static string LayoutId(CultureInfo culture)
		{
			return culture.KeyboardLayoutId.ToString("x8", CultureInfo.InvariantCulture);
		}
	}
}
