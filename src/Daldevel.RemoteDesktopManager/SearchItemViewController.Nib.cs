using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemViewController
	{
		/// <summary>The popup of the search expressions, field of the value (a combo box of the values for a combo criterion) and case sensitive box of a text criterion's nib.</summary>
		protected void AddTextControls(bool combo = false)
		{
			View.AddSubview(NibPopups.Popup(this, "searchExpressions", this, "selectedSearchExpression"));
			var value = combo ? new NSComboBox() : new NSTextField();
			value.PlaceholderString = UIResources.lbl_VALUE;
			if (combo)
			{
				value.Bind("content", this, "comboContent", ObjectHelper.NSDictionaryEmpty);
			}
			value.Bind("value", this, combo ? "comboSelectedValue" : "textValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(value);
			var caseSensitive = new NSButton { Title = UIResources.lblCaseSensitive };
			caseSensitive.SetButtonType(NSButtonType.Switch);
			caseSensitive.Bind("value", this, "checkCaseSensitive", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(caseSensitive);
		}
	}
}
