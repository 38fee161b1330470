using System;
using System.Collections;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class VariableManager
	{
		/// <summary>
		/// The environment variables of this process, sorted by name, as $NAME with their values.
		/// </summary>
		public static UnixEnvironmentVariable[] UnixEnvironmentVariables
		{
			get
			{
				return Environment.GetEnvironmentVariables()
					.Cast<DictionaryEntry>()
					.Select(e => new UnixEnvironmentVariable("$" + e.Key, e.Value as string ?? string.Empty))
					.OrderBy(v => v.Name, StringComparer.Ordinal)
					.ToArray();
			}
		}
	}
}
