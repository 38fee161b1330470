// The value an auto-fill item types into its page control: the secret value when the item has one, else its plain value.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class WebCustomAutoFillHtmlItem
	{
		public string GetResolvedValue()
		{
			return !string.IsNullOrEmpty(SecureValue) ? SecureValue : Value;
		}
	}
}
