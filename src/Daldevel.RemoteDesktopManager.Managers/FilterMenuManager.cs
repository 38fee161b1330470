using System.Collections.Generic;
using Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class FilterMenuManager : BaseMenuManager
	{
		private readonly List<IToolStripMenuItem> _menus = new List<IToolStripMenuItem>();

		public override IToolStripMenuItem[] Menus
		{
			get { return _menus.ToArray(); }
		}

		/// <summary>Makes an item per recent filter.</summary>
		public void Initialize()
		{
			_menus.Clear();
			foreach (var filter in FilterManager.RecentFilters)
			{
				var text = filter;
				var item = new ToolStripMenuItem(text);
				item.Click += (sender, e) => ApplyFilter(text);
				_menus.Add(item);
			}
		}

		private static void ApplyFilter(string filter)
		{
			FilterManager.Filter = filter;
			FilterManager.AddFilter(filter);
			if (App.MainFormCreated && App.MainForm != null)
			{
				App.MainForm.Filter = filter;
				App.MainForm.ApplyFilter();
			}
		}
	}
}
