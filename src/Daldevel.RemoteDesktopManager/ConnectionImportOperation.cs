using System;

namespace Daldevel.RemoteDesktopManager
{
	[Flags]
	public enum ConnectionImportOperation
	{
		None = 0,

		/// <summary>Adds the entries that are not there yet (same name in the same folder).</summary>
		Merge = 1,

		/// <summary>Updates the entries that are already there with what the file holds.</summary>
		Overwrite = 2,
	}
}
