using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListMultiSourceSelectionViewController")]
	public class PlayListMultiSourceSelectionViewController : BaseViewController
	{
		private readonly NSPopUpButton playListsButton = new NSPopUpButton();
		private readonly List<KeyValuePair<PlayListLocation, ConnectionPlayList>> choices = new List<KeyValuePair<PlayListLocation, ConnectionPlayList>>();
		private int selectedIndex = -1;

		public PlayListMultiSourceSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListMultiSourceSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public PlayListMultiSourceSelectionViewController() : base("PlayListMultiSourceSelectionViewController", NSBundle.MainBundle)
		{
			LoadChoices();
		}

		/// <summary>The play lists offered, with where each is kept.</summary>
		public IReadOnlyList<KeyValuePair<PlayListLocation, ConnectionPlayList>> Choices
		{
			get { return choices; }
		}

		/// <summary>The row chosen; -1 when none.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set { selectedIndex = value >= 0 && value < choices.Count ? value : -1; }
		}

		/// <summary>Where the chosen play list is kept; Cancel when none is chosen.</summary>
		public PlayListLocation PlayListLocation
		{
			get { return selectedIndex >= 0 ? choices[selectedIndex].Key : PlayListLocation.Cancel; }
		}

		public ConnectionPlayList SelectedPlayList
		{
			get { return selectedIndex >= 0 ? choices[selectedIndex].Value : null; }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.PlayListMultiSourceSelection_Title;

			foreach (var choice in choices)
			{
				playListsButton.AddItem(LocationName(choice.Key) + ": " + choice.Value.Name);
			}

			playListsButton.Activated += (sender, e) => SelectedIndex = (int)playListsButton.IndexOfSelectedItem;
			View.AddSubview(playListsButton);

			if (choices.Count > 0)
			{
				SelectedIndex = 0;
			}
		}

		public override bool OnBeforeOKClick()
		{
			return selectedIndex >= 0;
		}

		private void LoadChoices()
		{
			foreach (var playList in PlayListManager.GetPlayLists() ?? new ConnectionPlayList[0])
			{
				choices.Add(new KeyValuePair<PlayListLocation, ConnectionPlayList>(PlayListLocation.Temporary, playList));
			}

			AddEntries(PlayListLocation.OpenSession, ConnectionManager.Connections);

			if (Kernel.PrivateConnectionService.IsSupported)
			{
				AddEntries(PlayListLocation.PrivateSessionsPrompt, Kernel.PrivateConnectionService.Connections);
			}
		}

		private void AddEntries(PlayListLocation location, IEnumerable<Connection> connections)
		{
			foreach (var connection in (connections ?? new Connection[0]).Where(c => c != null && c.ConnectionType == ConnectionType.PlayList && c.PlayList != null))
			{
				var playList = connection.PlayList.ConnectionPlayList ?? new ConnectionPlayList();
				if (string.IsNullOrEmpty(playList.Name))
				{
					playList.Name = connection.Name;
				}

				choices.Add(new KeyValuePair<PlayListLocation, ConnectionPlayList>(location, playList));
			}
		}

		private static string LocationName(PlayListLocation location)
		{
			switch (location)
			{
				case PlayListLocation.OpenSession:
					return UIResources.lblPlayListDataSource;
				case PlayListLocation.PrivateSessionsPrompt:
					return UIResources.lblPlayListPrivateVault;
				default:
					return UIResources.lblPlayListTemporary;
			}
		}
	}
}
