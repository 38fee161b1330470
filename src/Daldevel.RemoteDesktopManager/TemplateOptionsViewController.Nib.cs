using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	// What its nib holds besides the outlets the loader makes: the columns of the templates' names and sources in
	// tvTemplates, which show the rows of templates, and whose selected rows are the selection of templates.
	public partial class TemplateOptionsViewController
	{
		private static readonly (string Key, string Title)[] TemplateColumns = { ("Name", UIResources.gbName), ("Source", UIResources.gbSource) };

		public override void LoadView()
		{
			base.LoadView();
			foreach (var column in TemplateColumns)
			{
				var tableColumn = new NSTableColumn(column.Key) { Title = column.Title };
				tvTemplates.AddColumn(tableColumn);
				tableColumn.Bind("value", this, "templates.rows." + column.Key, ObjectHelper.NSDictionaryEmpty);
			}

			tvTemplates.Bind("selectionIndexes", this, "templates.selectionIndexes", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
