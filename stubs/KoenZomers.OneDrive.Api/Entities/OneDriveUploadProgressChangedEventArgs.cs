// Stands in for KoenZomers.OneDrive.Api's OneDriveUploadProgressChangedEventArgs: how far an upload has gone.
using System;

namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveUploadProgressChangedEventArgs : EventArgs
	{
		public long BytesSent { get; set; }

		public long TotalBytes { get; set; }
	}
}
