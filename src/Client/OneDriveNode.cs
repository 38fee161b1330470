using System;
using AppKit;
using Foundation;

namespace Client
{
	[Register("OneDriveNode")]
	public class OneDriveNode : FtpNode
	{
		#region Constructors

		/// <summary>The root of the drive.</summary>
		public OneDriveNode(string name, string path, string id, NSImage icon, EventHandler refreshHandler)
			: base(name, path, icon, refreshHandler)
		{
			ID = id;
		}

		/// <summary>A folder under the parent.</summary>
		public OneDriveNode(string name, string path, string id, NSImage icon, OneDriveNode parent, EventHandler refreshHandler, EventHandler<RenameEventArgs> renameHandler)
			: base(name, path, icon, parent, refreshHandler, renameHandler)
		{
			ID = id;
		}

		/// <summary>A file under the parent, with its size in bytes and its date of change.</summary>
		public OneDriveNode(string name, string path, string id, NSImage icon, OneDriveNode parent, long size, string dateModified, EventHandler refreshHandler, EventHandler<RenameEventArgs> renameHandler)
			: base(name, path, icon, parent, size, dateModified, refreshHandler, renameHandler)
		{
			ID = id;
		}

		#endregion

		#region Properties

		/// <summary>The OneDrive item ID.</summary>
		public string ID { get; }

		public new OneDriveNode Parent => base.Parent as OneDriveNode;

		// The keys the OneDrive explorer's cells are bound to.

		[Export("CanRename")]
		private bool CanRenameKey
		{
			get { return CanRename; }
			set { CanRename = value; }
		}

		[Export("ImageNSData")]
		private NSImage ImageNSData => Icon;

		[Export("Date")]
		private string Date => DateModified;

		[Export("Size")]
		private string SizeKey => Size;

		#endregion
	}
}
