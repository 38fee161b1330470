using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class BaseConnectionDataSource
	{
		/// <summary>The entries of the data source (read again at each call); none when it gives none.</summary>
		public IEnumerable<Connection> Children
		{
			get { return GetConnections() ?? new Connection[0]; }
		}
	}
}
