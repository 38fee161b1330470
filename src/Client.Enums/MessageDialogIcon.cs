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
