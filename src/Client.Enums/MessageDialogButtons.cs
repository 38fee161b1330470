namespace Client.Enums
{
	public enum MessageDialogButtons
	{
		Ok,
		OkCancel,
		YesNo,
		YesNoCancel,
	}
}
