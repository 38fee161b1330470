using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class BrokeringTreeItem
	{
		public string ID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public bool IsFolder { get; set; }

		public List<BrokeringTreeItem> Children { get; set; } = new List<BrokeringTreeItem>();

		public override string ToString()
		{
			return Name;
		}
	}
}
