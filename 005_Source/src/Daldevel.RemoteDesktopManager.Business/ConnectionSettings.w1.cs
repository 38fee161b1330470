// Entry settings read by the S3 explorer: the one bucket it is kept to, and the local folder it starts in.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class S3Connection
	{
		/// <summary>When set, the only bucket shown.</summary>
		public string ForcedBucket { get; set; } = string.Empty;

		/// <summary>The local folder shown first.</summary>
		public string LocalPath { get; set; } = string.Empty;
	}
}
