using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	internal static class NibPopups
	{
		/// <summary>A popup (the nib's outlet, or a new one) of the objects of <paramref name="content"/>, shown by their <paramref name="title"/> and bound to the chosen one.</summary>
		internal static NSPopUpButton Popup(NSObject contentOwner, string content, NSObject selectedOwner, string selected, string title = "Text", NSPopUpButton popup = null)
		{
			popup = popup ?? new NSPopUpButton();
			popup.Bind("content", contentOwner, content, ObjectHelper.NSDictionaryEmpty);
			popup.Bind("contentValues", contentOwner, content + "." + title, ObjectHelper.NSDictionaryEmpty);
			popup.Bind("selectedObject", selectedOwner, selected, ObjectHelper.NSDictionaryEmpty);
			return popup;
		}
	}
}
