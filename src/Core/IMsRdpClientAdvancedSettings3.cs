namespace Core
{
	/// <summary>The third revision of the advanced settings.</summary>
	public interface IMsRdpClientAdvancedSettings3 : IMsRdpClientAdvancedSettings2
	{

	}
}
