// A file sent with a message to the maker's support through the cloud.
namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	public class RDMOEmailAttachment
	{
		public string Name { get; set; }

		public byte[] Bytes { get; set; }
	}
}
