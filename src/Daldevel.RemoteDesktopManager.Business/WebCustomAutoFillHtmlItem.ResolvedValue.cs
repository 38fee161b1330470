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
