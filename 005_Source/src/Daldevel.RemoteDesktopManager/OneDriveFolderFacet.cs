using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveFolderFacet
	{
		[JsonProperty("childCount")]
		public long ChildCount { get; set; }
	}
}
