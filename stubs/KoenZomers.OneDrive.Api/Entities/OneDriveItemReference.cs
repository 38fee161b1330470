// Where a OneDrive item is: its parent's ID and path ("/drive/root:/Documents").
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveItemReference
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("driveId")]
		public string DriveId { get; set; }

		[JsonProperty("path")]
		public string Path { get; set; }
	}
}
