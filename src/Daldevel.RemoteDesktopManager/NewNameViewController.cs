using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NewNameViewController")]
	public class NewNameViewController : BaseViewController
	{
		private string _textValue = string.Empty;

		#region Constructors

		public NewNameViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NewNameViewController(NSCoder coder) : base(coder)
		{
		}

		public NewNameViewController() : base(nameof(NewNameViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		/// <summary>The name typed (bound to the page's text field).</summary>
		[Export("TextValue")]
		public string TextValue
		{
			get { return _textValue; }
			set
			{
				WillChangeValue("TextValue");
				_textValue = value ?? string.Empty;
				DidChangeValue("TextValue");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (string.IsNullOrWhiteSpace(TextValue))
			{
				return false;
			}

			TextValue = TextValue.Trim();
			return base.OnBeforeOKClick();
		}
	}
}
