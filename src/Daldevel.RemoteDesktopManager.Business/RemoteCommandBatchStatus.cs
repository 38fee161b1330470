using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class RemoteCommandBatchStatus
	{
		/// <summary>The command ran (with or without an error).</summary>
		public bool Executed { get; set; }

		/// <summary>What the command wrote.</summary>
		public string Output { get; set; } = string.Empty;

		/// <summary>The error that stopped the command; null when it ran well.</summary>
		public Exception Exception { get; set; }
	}
}
