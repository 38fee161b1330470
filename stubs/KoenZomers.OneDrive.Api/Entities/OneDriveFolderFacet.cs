// Present on a OneDrive item that is a folder: how many children it has.
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager
{
	public class OneDriveFolderFacet
	{
		[JsonProperty("childCount")]
		public long ChildCount { get; set; }
	}
}
