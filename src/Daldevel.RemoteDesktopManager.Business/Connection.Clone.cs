namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		/// <summary>
		/// A deep copy with the same ID; includeChildData copies the sub-entries too.
		/// </summary>
		public Connection Clone(bool includeChildData)
		{
			return this.CloneCore(false, includeChildData);
		}
	}
}
