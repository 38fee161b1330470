using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralEventsViewController")]
	public class BatchEditGeneralEventsViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideEvents;

		public BatchEditGeneralEventsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralEventsViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralEventsViewController() : base(nameof(BatchEditGeneralEventsViewController))
		{
		}

		/// <summary>The box of the override.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.gbEvents, "overrideEvents");
		}

		[Export("overrideEvents")]
		public bool OverrideEvents
		{
			get { return this.overrideEvents; }
			set { this.SetOverride(ref this.overrideEvents, value, "overrideEvents"); }
		}

		/// <summary>
		/// Gives the entry a copy of the events of the model; the comment and warning settings, which the logs section
		/// gives, stay those of the entry.
		/// </summary>
		public void SaveConnectionFromControls(Connection connection)
		{
			if (connection == null || this.ConnectionOverride == null)
			{
				return;
			}

			var current = connection.Events ?? new ConnectionEvents();
			var events = this.ConnectionOverride.Connection.Events.Clone();
			events.OpenCommentIsRequired = current.OpenCommentIsRequired;
			events.OpenCommentPrompt = current.OpenCommentPrompt;
			events.CloseCommentIsRequired = current.CloseCommentIsRequired;
			events.CloseCommentPrompt = current.CloseCommentPrompt;
			events.WarnIfAlreadyOpened = current.WarnIfAlreadyOpened;
			connection.Events = events;
		}
	}
}
