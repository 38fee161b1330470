using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionRootType
	{
		None,
		Connection,
		Navigation,
		OnlyCredentials,
		OnlySessionTools,
	}

	public enum ViewMode
	{
		All,
		Navigation,
		Favorite,
		MRU,
		Sessions,
		Personnal,
		Private,
		Tree,
		// A list shown as it is, outside the navigation's modes (the opened sessions).
		Normal,
	}

	public interface IConnectionSource
	{
		Connection CurrentConnection { get; }

		Connection[] CurrentConnections { get; }

		Connection[] CurrentConnectionsWithGroups { get; }

		Connection CurrentConnectionWithGroup { get; }

		Connection CurrentGroupConnection { get; }

		string CurrentGroup { get; }

		bool IsGroupSelected { get; }

		bool IsConnectionRootSelected { get; }

		ConnectionRootType RootType { get; }

		void BeginRename();

		void NotifyCurrentConnectionListChanged();

		void RefreshView(bool checkOnline = false);

		void SelectConnection(Connection connection, bool extendSelection = false);

		void SelectConnections(Connection[] connections);

		void SelectGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation);
	}

	/// <summary>
	/// A source shown as a tree: its groups can be expanded.
	/// </summary>
	public interface ITreeConnectionSource : IConnectionSource
	{
		/// <summary>The nodes selected in the tree.</summary>
		Client.ITreeListNode[] CurrentSelectedNodes { get; }

		void ExpandGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation);

		/// <summary>The entries in the folder the node stands for (and in its sub-folders when recursive).</summary>
		Connection[] GetGroupConnections(Client.ITreeListNode groupNode, bool recursive);

		/// <summary>Opens every folder of the tree.</summary>
		void ExpandAll();

		/// <summary>Closes every folder of the tree.</summary>
		void CollapseAll();
	}
}
