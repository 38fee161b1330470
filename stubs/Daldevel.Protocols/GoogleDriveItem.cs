// Stands in for Daldevel.Protocols' Google Drive item: a file or folder of the drive, as the Drive v3 API lists it.
using System;
using System.Runtime.Serialization;

namespace Daldevel.Protocols
{
	[DataContract]
	public class GoogleDriveItem
	{
		public const string FolderMimeType = "application/vnd.google-apps.folder";

		[DataMember(Name = "id")] public string Id { get; set; }
		[DataMember(Name = "name")] public string Name { get; set; }
		[DataMember(Name = "mimeType")] public string MimeType { get; set; }
		[DataMember(Name = "size")] public string SizeText { get; set; }
		[DataMember(Name = "modifiedTime")] public string ModifiedTimeText { get; set; }

		public bool IsFolder => MimeType == FolderMimeType;

		public long Size => long.TryParse(SizeText, out var size) ? size : 0;

		public DateTime ModifiedTime => DateTime.TryParse(ModifiedTimeText, out var time) ? time : DateTime.MinValue;
	}
}
