// Stands in for KoenZomers.OneDrive.Api's OneDriveItemReference: an item's parent, its ID and path ("/drive/root:/Documents").
using Newtonsoft.Json;

namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveItemReference
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("path")]
		public string Path { get; set; }
	}
}
