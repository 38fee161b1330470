namespace Daldevel.RemoteDesktopManager.Business
{
	public sealed class ProcessVirtual
	{
		/// <summary>True when the entry's session runs in an outside program.</summary>
		public static bool IsUsedBy(Connection connection)
		{
			return connection != null && connection.MetaInformation != null
				&& connection.MetaInformation.VirtualClass == typeof(ProcessVirtual).FullName;
		}
	}
}
