using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OfflineChangeModel")]
	public class OfflineChangeModel : NSObject
	{
		public OfflineChangeModel(OfflineChange change)
		{
			Change = change ?? new OfflineChange();
		}

		public OfflineChange Change { get; private set; }

		[Export("accept")]
		public bool Accept
		{
			get { return Change.Accept != false; }
			set
			{
				WillChangeValue("accept");
				WillChangeValue("result");
				Change.Accept = value;
				DidChangeValue("result");
				DidChangeValue("accept");
			}
		}

		[Export("result")]
		public string Result
		{
			get { return Accept ? "Update" : "Reject"; }
		}

		public OfflineAction OfflineAction
		{
			get { return Change.Offline != null ? Change.Offline.OfflineAction : OfflineAction.Edit; }
		}

		[Export("action")]
		public string Action
		{
			get { return OfflineAction.ToString(); }
		}

		[Export("name")]
		public string OfflineName
		{
			get { return Change.Offline?.Name; }
		}

		[Export("group")]
		public string Group
		{
			get { return Change.Offline?.Group; }
		}

		[Export("host")]
		public string Host
		{
			get { return Change.Offline?.Host; }
		}

		public string LiveName
		{
			get { return Change.Live?.Name; }
		}

		public bool LiveExists
		{
			get { return Change.Live != null; }
		}

		public DateTime? OfflineUpdateTime
		{
			get { return Change.Offline?.UpdateDateTime; }
		}

		public DateTime? LiveUpdateTime
		{
			get { return Change.Live?.UpdateDateTime; }
		}

		public string OfflineXml
		{
			get { return Change.OfflineXml; }
		}

		public string LiveXml
		{
			get { return Change.LiveXml; }
		}

		public string OriginalXml
		{
			get { return Change.OriginalXml; }
		}
	}
}
