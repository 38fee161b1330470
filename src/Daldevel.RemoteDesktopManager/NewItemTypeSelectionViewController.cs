using System;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NewItemTypeSelectionViewController")]
	public class NewItemTypeSelectionViewController : BaseViewController
	{
		private readonly NSTextField messageLabel = new NSTextField();

		public NewItemTypeSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NewItemTypeSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public NewItemTypeSelectionViewController() : base("NewItemTypeSelectionViewController", NSBundle.MainBundle)
		{
		}

		/// <summary>The name of the entry the new item would go under.</summary>
		public string CurrentConnectionName { get; set; }

		[Export("message")]
		public string Message
		{
			get { return string.Format(UIResources.NewItemTypeSelection_Question, CurrentConnectionName ?? string.Empty); }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.NewItemTypeSelection_Title;

			messageLabel.Editable = false;
			messageLabel.StringValue = Message;
			View.AddSubview(messageLabel);

			if (DialogHost != null)
			{
				DialogHost.OKButton.Title = UIResources.butSubConnection;
				DialogHost.OtherButton.Title = UIResources.butNewEntry;
				DialogHost.OtherButtonVisible = true;
			}
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			messageLabel.StringValue = Message;
		}

		/// <summary>The new entry button: the dialog ends with None, the item is added in the tree.</summary>
		public override bool OnBeforeOtherClick()
		{
			DialogHost.Close(DialogResult.None);
			return false;
		}
	}
}
