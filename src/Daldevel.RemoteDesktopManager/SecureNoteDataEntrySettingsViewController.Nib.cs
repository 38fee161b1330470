using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SecureNoteDataEntrySettingsViewController
	{
		/// <summary>The nib's text view of a plain or rich text note, bound to its text, and the Reveal box.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var type = ConnectionModel.DataEntry.DataEntryConnection.SecureNoteType;
			if (type != SecureNoteType.Markdown)
			{
				var note = new NSTextView();
				note.Bind(type == SecureNoteType.Text ? "value" : "attributedString", this, type == SecureNoteType.Text ? "plainText" : "rtfText", ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(note);
			}

			var reveal = new NSButton { Title = UIResources.lblReveal };
			reveal.SetButtonType(NSButtonType.Switch);
			reveal.Bind("value", this, "isRevealed", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(reveal);
		}
	}
}
