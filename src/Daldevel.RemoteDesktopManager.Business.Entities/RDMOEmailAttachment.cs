namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	public class RDMOEmailAttachment
	{
		public string Name { get; set; }

		public byte[] Bytes { get; set; }
	}
}
