namespace Core
{
	/// <summary>Adds the server authentication level.</summary>
	public interface IMsRdpClientAdvancedSettings4 : IMsRdpClientAdvancedSettings3
	{
		int AuthenticationLevel { get; set; }
	}
}
