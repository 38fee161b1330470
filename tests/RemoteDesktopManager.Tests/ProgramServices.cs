using System.Reflection;

namespace RemoteDesktopManager.Tests
{
	// The services as the program registers them at its start (Client.OnRegisterServices), for the tests that run a
	// job without running the whole start.
	static class ProgramServices
	{
		internal static void Register()
		{
			Register(new global::RemoteDesktopManager.Client());
		}

		internal static void Register(global::RemoteDesktopManager.Client client)
		{
			typeof(global::RemoteDesktopManager.Client).GetMethod("OnRegisterServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, null);
		}
	}
}
