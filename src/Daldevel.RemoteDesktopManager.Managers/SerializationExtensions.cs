namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SerializationExtensions
	{
		public static T LoadObjectFromString<T>(this string text, bool throwOnError = true)
		{
			return SerializationManager.LoadObjectFromString<T>(text, throwOnError);
		}
	}
}
