// TouchMode: what was done with an entry, for the record its log keeps (Connection.TouchAsync).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TouchMode
	{
		/// <summary>The entry (or its document) was exported to a file.</summary>
		Export
	}
}
