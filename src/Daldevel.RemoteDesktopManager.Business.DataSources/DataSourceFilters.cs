using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DataSourceFilters
	{
		/// <summary>The departments given on the command line.</summary>
		public string[] DepartmentCommandLine { get; set; }

		/// <summary>The departments that the entries shown must belong to; empty: all entries.</summary>
		public string[] CurrentFilter => (DepartmentCommandLine ?? new string[0]).Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();

		public bool HasFilters => CurrentFilter.Length > 0;

		/// <summary>The entries are narrowed to departments.</summary>
		public bool HasDepartments => HasFilters;
	}
}
