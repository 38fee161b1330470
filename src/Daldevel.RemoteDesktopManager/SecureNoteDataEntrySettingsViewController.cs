/*
 * Edits or displays a secure note entry in one of three formats chosen by the connection's
 * SecureNoteType: rich text, plain text or Markdown. AwakeFromNib decides whether the note is
 * revealed and loads either the stored note or an asterisk mask through SecureNoteText.
 * SecureNoteText routes that string to the KVO-exposed rtfText, to plainText, or to the embedded
 * Markdown editor. ViewDidLoad hosts that editor inside the tabHTML view. OnBeforeOKClick copies
 * the edited text of the active format back into SecureNoteRtf.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;


namespace Daldevel.RemoteDesktopManager
{
	[Register ("SecureNoteDataEntrySettingsViewController")]
	[EditorForTypeDescriptor (typeof (DataEntrySecureNoteConnectionTypeDescriptor))]
	public partial class SecureNoteDataEntrySettingsViewController: BaseDataEntrySettingsViewController
	{
		/// <summary>
		/// Embedded Markdown editor created here rather than loaded from the nib; ViewDidLoad
		/// attaches its view, and MarkdownText reads and writes its text.
		/// </summary>
		private MarkdownEditorViewController mMarkdownViewController = new MarkdownEditorViewController();
		
		/// <summary>
		/// Rich-text form of the mask shown in place of a hidden note, used only when the note type
		/// is RichText; SecureNoteText converts it to an attributed string.
		/// </summary>
		private const string DontRevealWindowTextHTML = @"{\rtf1\ansi\ansicpg1252\deff0\deflang4105{\fonttbl{\f0\fnil\fcharset0 Tahoma;}}\viewkind4\uc1\pard\f0\fs17 ********************\fs17\par}";
		private const string DontRevealWindowTextPlain = "********************";
		/// <summary>
		/// Backing field for the exported isRevealed key; change it through SetIsRevealed so that
		/// bindings are notified.
		/// </summary>
		private bool isRevealed;
		private string plainText;
		private NSAttributedString rtfText;
		
		// Constructors first then other...
		
		public SecureNoteDataEntrySettingsViewController (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public SecureNoteDataEntrySettingsViewController (NSCoder coder) : 
			base (coder)
		{
		}
		public SecureNoteDataEntrySettingsViewController (IConnectionTypeDescriptor descriptor) : 
			base (descriptor, "SecureNoteDataEntrySettings", NSBundle.MainBundle)
		{
		}
		
		[Outlet]
		MarkdownEditorViewController markdownViewController { get; set; }
		
		[Outlet]
		NSView tabHTML { get; set; }
		
		void DisposeChildren()
		{
			if (tabHTML != null)
			{
				tabHTML.Dispose();
				tabHTML = null;
			}
			if (markdownViewController != null)
			{
				markdownViewController.Dispose();
				markdownViewController = null;
			}
		}
		
		private string MarkdownText
		{
			get { return mMarkdownViewController.Text; }
			set { mMarkdownViewController.Text = value; }
		}

		/// <summary>
		/// Setter reached through bindings. In read-only mode it swaps the shown content: true
		/// loads the stored note and false loads the mask. In editable mode only the flag changes,
		/// so the text being edited is kept.
		/// </summary>
		[Export ("isRevealed")]
		bool _IsRevealed
		{
			get { return this.isRevealed; }
			set
			{
				SetIsRevealed(value);
				if (!IsEditable)
				{
					if (this.isRevealed)
						SecureNoteText(ConnectionModel.DataEntry.SecureNoteRtf);
					else
						SecureNoteText(DefaultSecureNoteText());
				}
			}
		}

		[Export ("plainText")]
		string _plainText
		{
			get { return this.plainText; }
			set
			{
				// The Will/DidChangeValue pair tells KVO observers, such as nib bindings, that
				// plainText changed; without it a bound text view would not refresh.
				WillChangeValue("plainText");
				this.plainText = value;
				DidChangeValue("plainText");
			}
		}
		
		[Export ("rtfText")]
		NSAttributedString _rtfText
		{
			get { return this.rtfText; }
			set
			{
				WillChangeValue("rtfText");
				this.rtfText = value;
				DidChangeValue("rtfText");
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			// An editable note is always revealed. A read-only one starts hidden only when the
			// entry is protected: SecureNoteIsProtected true gives isRevealed false and the mask
			// text.
			if (IsEditable)
			{
				SetIsRevealed(true);
				SecureNoteText(ConnectionModel.DataEntry.SecureNoteRtf);
			}
			else
			{
				SetIsRevealed(!ConnectionModel.DataEntry.SecureNoteIsProtected);
				if (this.isRevealed)
					SecureNoteText(ConnectionModel.DataEntry.SecureNoteRtf);
				else
					SecureNoteText(DefaultSecureNoteText());
			}
		}

		/// <summary>
		/// Relies on the tabHTML outlet already being connected from the nib.
		/// </summary>
		public override void ViewDidLoad()
		{
			// Add the child view controller
			AddChildViewController(mMarkdownViewController);
			
			// Add the view of the controller to our content view. We'll also use as surrogate for our autolayout constraints below.
			this.tabHTML.AddSubview(mMarkdownViewController.View);

			// Make our content view appear exactly like the sub-view
			mMarkdownViewController.View.Frame = this.tabHTML.Frame;
			
			// Constrain our sub-view's edges to our content view
			this.tabHTML.AddConstraint(NSLayoutConstraint.Create(mMarkdownViewController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this.tabHTML, NSLayoutAttribute.Top, 1, 0));
			// Top, bottom, leading and trailing edges all equal tabHTML's with multiplier 1 and
			// constant 0, so the editor fills tabHTML and follows its resizing.
			this.tabHTML.AddConstraint(NSLayoutConstraint.Create(mMarkdownViewController.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this.tabHTML, NSLayoutAttribute.Bottom, 1, 0));
			this.tabHTML.AddConstraint(NSLayoutConstraint.Create(mMarkdownViewController.View, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, this.tabHTML, NSLayoutAttribute.Leading, 1, 0));
			this.tabHTML.AddConstraint(NSLayoutConstraint.Create(mMarkdownViewController.View, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, this.tabHTML, NSLayoutAttribute.Trailing, 1, 0));
		}

		public override bool OnBeforeOKClick()
		{
			// When base validation fails, nothing is written back to the entry.
			if (!base.OnBeforeOKClick())
				return false;
			
			// Writes the text of the active format into SecureNoteRtf, which holds the note for
			// all three types; RichText is serialized from the attributed string. Any other type
			// leaves SecureNoteRtf unchanged.
			switch (ConnectionModel.DataEntry.DataEntryConnection.SecureNoteType)
			{
				case SecureNoteType.RichText :
					ConnectionModel.DataEntry.SecureNoteRtf = rtfText.ExportToString();
					break;
				case SecureNoteType.Text :
					ConnectionModel.DataEntry.SecureNoteRtf = plainText;
					break;
				case SecureNoteType.Markdown :
					ConnectionModel.DataEntry.SecureNoteRtf = MarkdownText;
					break;
			}
			return true;
		}

		/// <summary>
		/// Markdown and Text both get the plain asterisk mask; only RichText needs the RTF form,
		/// because SecureNoteText parses it into an attributed string.
		/// </summary>
		private string DefaultSecureNoteText()
		{
			if (ConnectionModel.DataEntry.DataEntryConnection.SecureNoteType == SecureNoteType.RichText)
				return DontRevealWindowTextHTML;
			return DontRevealWindowTextPlain;
		}

		/// <summary>
		/// Routes a note string to the view state of the current type; for a type not listed, the
		/// value is ignored.
		/// </summary>
		private void SecureNoteText(string value)
		{
			switch (ConnectionModel.DataEntry.DataEntryConnection.SecureNoteType)
			{
				case SecureNoteType.RichText :
					_rtfText = value.ToNSAttributedString();
					break;
				case SecureNoteType.Text :
					_plainText = value;
					break;
				case SecureNoteType.Markdown :
					MarkdownText = value;
					break;
			}
		}
		
		private void SetIsRevealed(bool newValue)
		{
			WillChangeValue("isRevealed");
			this.isRevealed = newValue;
			DidChangeValue("isRevealed");
		}
	}
}
