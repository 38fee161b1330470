// ConnectionDefinitionManager: what the entries of a data source have in common; the vault an entry belongs to when it names none.
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionDefinitionManager
	{
		/// <summary>The default vault of a data source (the one of the entries without a vault).</summary>
		public static Guid DefaultRepositoryID => RepositoryManager.GlobalRepositoryID;
	}
}
