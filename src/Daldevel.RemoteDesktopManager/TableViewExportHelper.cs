using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static class TableViewExportHelper
	{
		/// <summary>Adds "Export" CSV and HTML items to <paramref name="menu"/> (the table's menu is made when it has none).</summary>
		public static void AddTableViewExportMenus(NSMenu menu, NSTableView tableView)
		{
			if (tableView == null)
			{
				return;
			}

			if (menu == null)
			{
				menu = new NSMenu();
				tableView.Menu = menu;
			}

			if (menu.Count > 0)
			{
				menu.AddItem(NSMenuItem.SeparatorItem);
			}

			menu.AddItem(new NSMenuItem(UIResources.mnuExportAllEntriesCsv, (sender, e) => Export(tableView, "csv")));
			menu.AddItem(new NSMenuItem(UIResources.mnuExportAllEntriesHtml, (sender, e) => Export(tableView, "html")));
		}

		private static void Export(NSTableView tableView, string extension)
		{
			DialogHelper.ShowSavePanel(new[] { extension }, "Export." + extension, false, true, fileName =>
			{
				if (!string.IsNullOrEmpty(fileName))
				{
					File.WriteAllText(fileName, extension == "csv" ? ToCsv(tableView) : ToHtml(tableView), Encoding.UTF8);
				}
			});
		}

		private static NSTableColumn[] Columns(NSTableView tableView)
		{
			return tableView.TableColumns().Where(c => !c.Hidden).ToArray();
		}

		private static string[][] Rows(NSTableView tableView)
		{
			var all = tableView.TableColumns();
			var visible = Columns(tableView);
			return Enumerable.Range(0, (int)tableView.RowCount)
				.Select(row => visible.Select(c => CellText(tableView.GetView(Array.IndexOf(all, c), row, true))).ToArray())
				.ToArray();
		}

		private static string CellText(NSView view)
		{
			var cell = view as NSTableCellView;
			if (cell != null && cell.TextField != null)
			{
				return cell.TextField.StringValue ?? string.Empty;
			}

			var field = view as NSTextField;
			return field != null ? field.StringValue ?? string.Empty : string.Empty;
		}

		private static string ToCsv(NSTableView tableView)
		{
			var text = new StringBuilder();
			text.AppendLine(string.Join(",", Columns(tableView).Select(c => Csv(c.Title))));
			foreach (var row in Rows(tableView))
			{
				text.AppendLine(string.Join(",", row.Select(Csv)));
			}

			return text.ToString();
		}

		private static string Csv(string value)
		{
			value = value ?? string.Empty;
			return value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
		}

		private static string ToHtml(NSTableView tableView)
		{
			var text = new StringBuilder("<html><body><table border=\"1\">");
			text.Append("<tr>").Append(string.Concat(Columns(tableView).Select(c => "<th>" + WebUtility.HtmlEncode(c.Title) + "</th>"))).Append("</tr>");
			foreach (var row in Rows(tableView))
			{
				text.Append("<tr>").Append(string.Concat(row.Select(v => "<td>" + WebUtility.HtmlEncode(v) + "</td>"))).Append("</tr>");
			}

			return text.Append("</table></body></html>").ToString();
		}
	}
}
