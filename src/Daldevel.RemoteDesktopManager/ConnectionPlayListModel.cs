using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionPlayListModel")]
	public class ConnectionPlayListModel : NSObject
	{
		private NSImage image;

		public ConnectionPlayListModel(ConnectionPlayList connectionPlayList)
		{
			ConnectionPlayList = connectionPlayList ?? new ConnectionPlayList();
		}

		public ConnectionPlayList ConnectionPlayList { get; private set; }

		[Export("name")]
		public string Name
		{
			get { return ConnectionPlayList.Name; }
			set
			{
				WillChangeValue("name");
				ConnectionPlayList.Name = value;
				DidChangeValue("name");
			}
		}

		[Export("waitTime")]
		public int WaitTime
		{
			get { return ConnectionPlayList.WaitTime; }
			set
			{
				WillChangeValue("waitTime");
				ConnectionPlayList.WaitTime = value;
				DidChangeValue("waitTime");
			}
		}

		[Export("image")]
		public NSImage Image
		{
			get { return image; }
			set
			{
				WillChangeValue("image");
				image = value;
				DidChangeValue("image");
			}
		}
	}
}
