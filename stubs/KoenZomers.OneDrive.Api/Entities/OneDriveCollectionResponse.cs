// Stands in for KoenZomers.OneDrive.Api's OneDriveCollectionResponse: a page of items and the link to the next page.
using Newtonsoft.Json;

namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveCollectionResponse<T>
	{
		[JsonProperty("value")]
		public T[] Collection { get; set; }

		[JsonProperty("@odata.nextLink")]
		public string NextLink { get; set; }
	}
}
