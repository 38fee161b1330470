namespace Core
{
	/// <summary>Adds where the sound plays and where Windows key combinations go.</summary>
	public interface IMsRdpClientSecuredSettings : IMsTscSecuredSettings
	{
		int AudioRedirectionMode { get; set; }

		int KeyboardHookMode { get; set; }
	}
}
