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
