// Stands in for KoenZomers.OneDrive.Api's OneDriveItem: a OneDrive file or folder, as the Microsoft Graph drive API describes it.
using System;
using Newtonsoft.Json;

namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveItem
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("size")]
		public long Size { get; set; }

		[JsonProperty("lastModifiedDateTime")]
		public DateTimeOffset LastModifiedDateTime { get; set; }

		[JsonProperty("parentReference")]
		public OneDriveItemReference ParentReference { get; set; }

		/// <summary>Set for a folder, null for a file.</summary>
		[JsonProperty("folder")]
		public OneDriveFolderFacet Folder { get; set; }
	}
}
