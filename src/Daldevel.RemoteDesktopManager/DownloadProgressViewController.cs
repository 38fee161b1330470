using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using System.Net;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DownloadProgressViewController")]
	public class DownloadProgressViewController : BaseViewController
	{
		private string _sourceUrl;
		private string _destinationPath;
		private int _progress;
		private bool _canceled = true;

		#region Constructors

		public DownloadProgressViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DownloadProgressViewController(NSCoder coder) : base(coder)
		{
		}

		public DownloadProgressViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DownloadProgressViewController(string sourceUrl, string destinationPath) : base(nameof(DownloadProgressViewController), NSBundle.MainBundle)
		{
			SourceUrl = sourceUrl;
			DestinationPath = destinationPath;
		}

		#endregion

		[Export("sourceUrl")]
		public string SourceUrl
		{
			get { return _sourceUrl; }
			set
			{
				WillChangeValue("sourceUrl");
				_sourceUrl = value;
				DidChangeValue("sourceUrl");
			}
		}

		[Export("destinationPath")]
		public string DestinationPath
		{
			get { return _destinationPath; }
			set
			{
				WillChangeValue("destinationPath");
				_destinationPath = value;
				DidChangeValue("destinationPath");
			}
		}

		[Export("progress")]
		public int Progress
		{
			get { return _progress; }
			set
			{
				WillChangeValue("progress");
				_progress = value;
				DidChangeValue("progress");
			}
		}

		[Export("canceled")]
		public bool Canceled
		{
			get { return _canceled; }
			set
			{
				WillChangeValue("canceled");
				_canceled = value;
				DidChangeValue("canceled");
			}
		}

		private WebClient _client;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			_client = new WebClient();
			_client.DownloadProgressChanged += (sender, e) => Progress = e.ProgressPercentage;
			_client.DownloadFileCompleted += (sender, e) =>
			{
				Canceled = e.Cancelled || e.Error != null;
				DialogHost?.Close(Canceled ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK);
			};
			_client.DownloadFileAsync(new Uri(SourceUrl), DestinationPath);
		}

		protected override bool OnBeforeCancelClick()
		{
			_client?.CancelAsync();
			Canceled = true;
			return true;
		}
	}
}
