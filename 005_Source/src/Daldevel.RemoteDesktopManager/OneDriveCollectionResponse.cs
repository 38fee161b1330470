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
