namespace Daldevel.RemoteDesktopManager.Business
{
	public sealed class SSHShellVirtual
	{
		/// <summary>True when the entry's session runs in the application's own terminal.</summary>
		public static bool IsUsedBy(Connection connection)
		{
			return connection != null && connection.MetaInformation != null
				&& connection.MetaInformation.VirtualClass == typeof(SSHShellVirtual).FullName;
		}
	}
}
