/*
 * Wraps one ConnectionLogEntity in a ConnectionLogEntityModel and exposes it and a duration string
 * as exported properties that Objective-C can read by key. Only the entity constructor fills them;
 * the handle and coder constructors leave both null. The duration is copied from the model once,
 * in the constructor.
 */
using System;
using AppKit;
using Foundation;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Client;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionLogEntryViewController")]
	public class ConnectionLogEntryViewController : BaseViewController
	{
		private ConnectionLogEntityModel _logRowModel;
		private string _durationValue;

		#region Constructors

		public ConnectionLogEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionLogEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionLogEntryViewController(ConnectionLogEntity connectionLogRow) : base("ConnectionLogEntryView", NSBundle.MainBundle)
		{
			this.LogRowModel = new ConnectionLogEntityModel(connectionLogRow);

			// MessageType is compared with the enum member's name, "Closed", so a closed entry or
			// one with no type keeps a null duration.
			if (this.LogRowModel.MessageType != null && this.LogRowModel.MessageType != ConnectionLogMessage.Closed.ToString())
			{
				this.durationValue = this.LogRowModel.DurationText;
			}
		}

		#endregion

		[Export("logRowModel")]
		public ConnectionLogEntityModel LogRowModel
		{
			get { return this._logRowModel; }
			set { _logRowModel = value; }
		}

		public new ConnectionLogEntryView View
		{
			get
			{
				return (ConnectionLogEntryView)base.View;
			}
		}

		[Export("durationValue")]
		public string durationValue
		{
			get { return this._durationValue; }
			set { this._durationValue = value; }
		}

		public override void LoadView()
		{
			base.LoadView();
		}
	}
}
