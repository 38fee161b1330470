using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class ConnectionPlayList
	{
		public ConnectionPlayList()
		{
			List = new ConnectionPlayListItem[0];
		}

		public ConnectionPlayList(string name, ConnectionPlayListItem[] items)
		{
			Name = name ?? string.Empty;
			List = items != null ? items.ToArray() : new ConnectionPlayListItem[0];
		}

		public ConnectionPlayList(string name, Connection[] connections)
			: this(name, (connections ?? new Connection[0]).Select(c => new ConnectionPlayListItem(c.DataSourceID, c.ID, c.GroupMain)).ToArray())
		{
		}

		/// <summary>
		/// The IDs of the entries the play list opens, in order.
		/// </summary>
		public Guid[] ConnectionIDs
		{
			get { return (List ?? new ConnectionPlayListItem[0]).Select(i => i.ConnectionID).ToArray(); }
		}

		/// <summary>
		/// Adds the item unless the play list already holds its entry; true when added.
		/// </summary>
		public bool Add(ConnectionPlayListItem item)
		{
			if (item == null)
				return false;

			var items = new List<ConnectionPlayListItem>(List ?? new ConnectionPlayListItem[0]);
			if (items.Any(i => i.ConnectionID == item.ConnectionID && i.DataSourceID == item.DataSourceID))
				return false;

			items.Add(item);
			List = items.ToArray();
			return true;
		}

		/// <summary>
		/// Adds the items whose entries the play list does not hold yet; returns how many were added.
		/// </summary>
		public int Add(ConnectionPlayListItem[] items)
		{
			if (items == null)
				return 0;

			return items.Count(Add);
		}

		public void Clear()
		{
			List = new ConnectionPlayListItem[0];
		}
	}

	public partial class ConnectionPlayListItem
	{
		public ConnectionPlayListItem()
		{
		}

		public ConnectionPlayListItem(Guid dataSourceID, Guid connectionID, string groupMain)
		{
			DataSourceID = dataSourceID;
			ConnectionID = connectionID;
			GroupMain = groupMain ?? string.Empty;
		}

		public ConnectionPlayListItem(Guid dataSourceID, Guid connectionID, OpenConnectionMode openConnectionMode, string groupMain, int index)
			: this(dataSourceID, connectionID, groupMain)
		{
			OpenConnectionMode = openConnectionMode;
			Index = index;
		}

		/// <summary>
		/// The folder of the entry when it was added.
		/// </summary>
		public string GroupMain { get; set; } = string.Empty;

		/// <summary>
		/// The tab position of the session when the play list was saved from the opened sessions.
		/// </summary>
		public int Index { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }
	}
}
