// How far an upload to OneDrive has gone.
using System;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveUploadProgressChangedEventArgs : EventArgs
	{
		public OneDriveUploadProgressChangedEventArgs(long bytesSent, long totalBytes)
		{
			BytesSent = bytesSent;
			TotalBytes = totalBytes;
		}

		public long BytesSent { get; }

		public long TotalBytes { get; }
	}
}
