using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PleaseWaitController")]
	public class PleaseWaitController : BaseViewController
	{
		private readonly NSTextField messageLabel = new NSTextField();
		private readonly Action work;
		private string message;
		private bool started;

		public PleaseWaitController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PleaseWaitController(NSCoder coder) : base(coder)
		{
		}

		public PleaseWaitController(string message, Action work) : base("PleaseWaitController", NSBundle.MainBundle)
		{
			this.message = message;
			this.work = work;
		}

		[Export("message")]
		public string Message
		{
			get { return message; }
			set
			{
				WillChangeValue("message");
				message = value;
				DidChangeValue("message");
				messageLabel.StringValue = value ?? string.Empty;
			}
		}

		/// <summary>The error the work ended with, if any.</summary>
		public Exception Error { get; private set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = message ?? string.Empty;
			messageLabel.Editable = false;
			messageLabel.StringValue = message ?? string.Empty;
			View.AddSubview(messageLabel);

			if (DialogHost != null)
			{
				DialogHost.OKButton.Hidden = true;
				DialogHost.CancelButton.Hidden = true;
			}

			Start();
		}

		private void Start()
		{
			if (started)
			{
				return;
			}

			started = true;
			Task.Run(() =>
			{
				try
				{
					work?.Invoke();
				}
				catch (Exception ex)
				{
					Error = ex;
				}
			}).ContinueWith(t => BeginInvokeOnMainThread(() => DialogHost?.Close(Error == null ? DialogResult.OK : DialogResult.Abort)));
		}
	}
}
