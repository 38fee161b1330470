namespace Core
{
	public enum ClientSpec
	{
		RDP70,
		RDP80,
	}
}
