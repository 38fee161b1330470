using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class AssociatedGroup
	{
		private static readonly List<AssociatedGroup> associations = new List<AssociatedGroup>();

		/// <summary>The data source whose tree holds the folder.</summary>
		public Guid DataSourceID { get; set; }

		/// <summary>The full name of the folder.</summary>
		public string Group { get; set; }

		public Guid AssociatedDataSourceID { get; set; }

		public string AssociatedDataSourceName { get; set; }

		/// <summary>
		/// Associates the folder <paramref name="group"/> of <paramref name="dataSource"/> with the data source
		/// <paramref name="associatedDataSourceID"/>; the association of that data source is moved to this folder when it exists.
		/// </summary>
		public static AssociatedGroup AddOrUpdate(BaseConnectionDataSource dataSource, Guid associatedDataSourceID, string associatedDataSourceName, string group)
		{
			var dataSourceID = dataSource != null ? dataSource.ID : Guid.Empty;

			lock (associations)
			{
				var association = associations.FirstOrDefault(a => a.DataSourceID == dataSourceID && a.AssociatedDataSourceID == associatedDataSourceID);
				if (association == null)
				{
					association = new AssociatedGroup { DataSourceID = dataSourceID, AssociatedDataSourceID = associatedDataSourceID };
					associations.Add(association);
				}

				association.AssociatedDataSourceName = associatedDataSourceName;
				association.Group = group;
				return association;
			}
		}
	}
}
