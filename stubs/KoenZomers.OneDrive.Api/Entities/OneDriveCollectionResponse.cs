// A list of OneDrive items as the drive API returns it: the items, and the link to the next page when there are more.
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveCollectionResponse<T>
	{
		[JsonProperty("value")]
		public T[] Collection { get; set; }

		[JsonProperty("@odata.nextLink")]
		public string NextLink { get; set; }
	}
}
