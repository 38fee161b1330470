// Connection as the open action copies it: with or without its sub-entries.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		/// <summary>
		/// A deep copy; includeChildData copies the sub-entries too (when withChildren allows), newID gives the copy a new identity.
		/// </summary>
		public Connection Clone(bool includeChildData, bool newID = false, bool withChildren = true)
		{
			return this.Clone(newID, includeChildData && withChildren);
		}
	}
}
