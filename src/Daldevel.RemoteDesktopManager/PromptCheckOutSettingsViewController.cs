using System;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PromptCheckOutSettingsViewController")]
	public class PromptCheckOutSettingsViewController : BaseViewController
	{
		private string comment = string.Empty;
		private int timeout;

		#region Constructors

		public PromptCheckOutSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PromptCheckOutSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public PromptCheckOutSettingsViewController(Connection connection) : base(nameof(PromptCheckOutSettingsViewController), NSBundle.MainBundle)
		{
			Connection = connection;
			IsCommentRequired = ConnectionStateManager.IsCheckOutCommentRequired(connection);
		}

		#endregion

		#region Properties

		public Connection Connection { get; private set; }

		public bool IsCommentRequired { get; private set; }

		[Export("Comment")]
		public string Comment
		{
			get { return comment; }
			set
			{
				WillChangeValue("Comment");
				comment = value ?? string.Empty;
				DidChangeValue("Comment");
			}
		}

		/// <summary>How long the check-out lasts, in minutes; 0: until the entry is checked in.</summary>
		[Export("Timeout")]
		public int Timeout
		{
			get { return timeout; }
			set
			{
				WillChangeValue("Timeout");
				timeout = Math.Max(0, value);
				DidChangeValue("Timeout");
			}
		}

		#endregion

		public override bool OnBeforeOKClick()
		{
			if (IsCommentRequired && string.IsNullOrWhiteSpace(Comment))
			{
				DialogHelper.ShowValidationMessage(View.Window, Properties.MsgResources.ACommentIsRequired);
				return false;
			}

			return true;
		}
	}
}
