using System.Linq;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedInventoryReportViewController
	{
		/// <summary>Lists the inventories saved for the entry (oldest first); false when the history cannot be read.</summary>
		private bool LoadInventoryHistory(Connection connection)
		{
			var historyConnection = GetMetaInformationConnection(connection);
			if (historyConnection == null)
			{
				return true;
			}

			try
			{
				var items = InventoryHistoryManager.GetHistory(historyConnection);
				var models = (items == null ? Enumerable.Empty<AttachmentItem>() : items.Cast<AttachmentItem>())
					.OrderBy(item => item.CreationDateTime)
					.Select(item => new AttachmentItemModel(item))
					.ToArray();

				if (acHistory != null)
				{
					acHistory.Content = Foundation.NSArray.FromNSObjects(models);
				}

				return true;
			}
			catch (System.Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				return false;
			}
		}
	}
}
