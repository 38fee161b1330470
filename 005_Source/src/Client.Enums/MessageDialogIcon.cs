// The icon of a message box: what kind of message it is.
namespace Client.Enums
{
	public enum MessageDialogIcon
	{
		None,
		Information,
		Question,
		Warning,
		Error,
	}
}
