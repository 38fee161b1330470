// The buttons of a message box.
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
