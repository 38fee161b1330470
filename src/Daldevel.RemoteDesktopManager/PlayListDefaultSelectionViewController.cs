using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListDefaultSelectionViewController")]
	public class PlayListDefaultSelectionViewController : BaseViewController
	{
		private readonly NSButton selectedEntriesButton = new NSButton();
		private readonly NSButton openedSessionsButton = new NSButton();
		private PlayListSelectionType selectionType = PlayListSelectionType.Favorites;

		public PlayListDefaultSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListDefaultSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public PlayListDefaultSelectionViewController() : base("PlayListDefaultSelectionViewController", NSBundle.MainBundle)
		{
		}

		/// <summary>The entries the play list starts with.</summary>
		public PlayListSelectionType SelectionType
		{
			get { return selectionType; }
			set
			{
				selectionType = value;
				selectedEntriesButton.State = value == PlayListSelectionType.Favorites ? NSCellStateValue.On : NSCellStateValue.Off;
				openedSessionsButton.State = value == PlayListSelectionType.Opened ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.PlayListDefaultSelection_Title;

			if (DialogHost != null)
			{
				DialogHost.CancelButton.Hidden = true;
				DialogHost.OKButton.Title = UIResources.butCancel;
			}

			selectedEntriesButton.Title = UIResources.rdbPlayListSelectedEntries;
			selectedEntriesButton.SetButtonType(NSButtonType.Radio);
			selectedEntriesButton.Activated += (sender, e) => Choose(PlayListSelectionType.Favorites);

			openedSessionsButton.Title = UIResources.rdbPlayListOpenedSessions;
			openedSessionsButton.SetButtonType(NSButtonType.Radio);
			openedSessionsButton.Activated += (sender, e) => Choose(PlayListSelectionType.Opened);

			View.AddSubview(selectedEntriesButton);
			View.AddSubview(openedSessionsButton);
			SelectionType = selectionType;
		}

		private void Choose(PlayListSelectionType type)
		{
			SelectionType = type;
			DialogHost?.Close();
		}
	}
}
