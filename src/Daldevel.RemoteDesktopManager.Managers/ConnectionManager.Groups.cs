using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>The folder selected in the navigation of the main window (the root when none is), in the tree of the folders.</summary>
		public static Group CurrentGroup
		{
			get
			{
				var root = Group.BuildTree(Connections);
				var mainForm = Kernel.UIService != null ? Kernel.UIService.FrmMain : null;
				var source = mainForm != null ? mainForm.TreeSource : null;
				return source != null && !string.IsNullOrEmpty(source.CurrentGroup) ? root.GetOrAdd(source.CurrentGroup) : root;
			}
		}

		/// <summary>The entry service, as the importers add folders through it.</summary>
		public static IConnectionService ConnectionService
		{
			get { return Kernel.ConnectionService; }
		}

		/// <summary>Shows the entries again in the views.</summary>
		public static void RefreshView(bool checkOnline)
		{
			if (Kernel.UIService != null)
			{
				Kernel.UIService.RefreshView(checkOnline);
			}
		}
	}

	public static class GroupConnectionServiceExtensions
	{
		/// <summary>
		/// Puts a new folder under a folder and saves its folder entry in the data source when none has its path yet.
		/// </summary>
		public static void AddInUnknownGroup(this IConnectionService service, Group group, Group parent)
		{
			if (group == null)
			{
				return;
			}

			if (parent != null)
			{
				parent.Add(group);
			}

			var path = group.Path;
			var dataSource = ConnectionManager.DataSource;
			if (string.IsNullOrEmpty(path) || dataSource == null
				|| ConnectionManager.Connections.Any(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, path, StringComparison.OrdinalIgnoreCase)))
			{
				return;
			}

			service.AddConnection(dataSource, new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = ConnectionType.Group,
				Name = group.Name,
				Group = path,
			});
		}
	}
}
