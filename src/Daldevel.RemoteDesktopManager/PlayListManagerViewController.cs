using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListManagerViewController")]
	public class PlayListManagerViewController : BaseViewController
	{
		private int selectedIndex = -1;
		private PlayListActionType selectedActionType = PlayListActionType.Select;
		private readonly NSPopUpButton playListsButton = new NSPopUpButton();

		#region Constructors

		public PlayListManagerViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListManagerViewController(NSCoder coder) : base(coder)
		{
		}

		public PlayListManagerViewController() : base(nameof(PlayListManagerViewController), NSBundle.MainBundle)
		{
			PlayLists = PlayListManager.GetPlayLists() ?? new ConnectionPlayList[0];
		}

		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.mnuPlayListManager;

			if (DialogHost != null)
			{
				DialogHost.CancelButton.Hidden = true;
				DialogHost.OKButton.Title = UIResources.butCancel;
			}

			playListsButton.AddItems(PlayListNames);
			View.AddSubview(playListsButton);
			AddChoice(UIResources.butSelect, PlayListActionType.Select);
			AddChoice(UIResources.butStart, PlayListActionType.Start);
			AddChoice(UIResources.butOpen, PlayListActionType.OpenAndStart);
		}

		private void AddChoice(string title, PlayListActionType actionType)
		{
			var button = new NSButton { Title = title };
			button.SetButtonType(NSButtonType.Radio);
			button.Activated += (sender, e) =>
			{
				SelectedIndex = (int)playListsButton.IndexOfSelectedItem;
				SelectedActionType = actionType;
				DialogHost?.Close();
			};
			View.AddSubview(button);
		}

		#region Properties

		public ConnectionPlayList[] PlayLists { get; private set; } = new ConnectionPlayList[0];

		[Export("PlayListNames")]
		public string[] PlayListNames
		{
			get { return PlayLists.Select(p => p.Name).ToArray(); }
		}

		[Export("SelectedIndex")]
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				WillChangeValue("SelectedIndex");
				selectedIndex = value;
				DidChangeValue("SelectedIndex");
			}
		}

		/// <summary>The play list picked; null when none is.</summary>
		public ConnectionPlayList SelectedPlayList
		{
			get { return selectedIndex >= 0 && selectedIndex < PlayLists.Length ? PlayLists[selectedIndex] : null; }
		}

		/// <summary>What to do with the play list picked.</summary>
		public PlayListActionType SelectedActionType
		{
			get { return selectedActionType; }
			set
			{
				WillChangeValue("SelectedActionIndex");
				selectedActionType = value;
				DidChangeValue("SelectedActionIndex");
			}
		}

		[Export("SelectedActionIndex")]
		public int SelectedActionIndex
		{
			get { return (int)selectedActionType; }
			set { SelectedActionType = (PlayListActionType)value; }
		}

		#endregion
	}
}
