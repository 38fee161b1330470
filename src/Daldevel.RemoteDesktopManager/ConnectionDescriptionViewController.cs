using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionDescriptionViewController")]
	public class ConnectionDescriptionViewController : ConnectionModelViewController
	{
		#region Constructors

		public ConnectionDescriptionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionDescriptionViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionDescriptionViewController() : base("ConnectionDescriptionView")
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextView tvDescription { get; set; }

		#endregion

		/// <summary>
		/// The description shown for the current entry.
		/// </summary>
		public string DescriptionText { get; private set; } = string.Empty;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (tvDescription != null)
			{
				tvDescription.Editable = false;
			}

			ShowDescription();
		}

		protected override void ConnectionDidChange()
		{
			base.ConnectionDidChange();
			ShowDescription();
		}

		private void ShowDescription()
		{
			var connection = ConnectionModel != null ? ConnectionModel.Connection : null;
			DescriptionText = connection != null ? connection.Description ?? string.Empty : string.Empty;

			if (tvDescription != null)
			{
				tvDescription.Value = DescriptionText;
			}
		}
	}
}
