// ClientSpec: the version of the Remote Desktop protocol client a connection asks for.
namespace Core
{
	public enum ClientSpec
	{
		RDP70,
		RDP80,
	}
}
