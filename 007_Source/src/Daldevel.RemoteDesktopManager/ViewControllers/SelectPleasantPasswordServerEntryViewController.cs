using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPleasantPasswordServerEntryViewController")]
	public class SelectPleasantPasswordServerEntryViewController : BaseViewController
	{
		private string _pleasantPasswordServerId;
		private string _pleasantPasswordServerName;

		#region Constructors

		public SelectPleasantPasswordServerEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPleasantPasswordServerEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPleasantPasswordServerEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectPleasantPasswordServerEntryViewController(CredentialsConnection connection) : base(nameof(SelectPleasantPasswordServerEntryViewController), NSBundle.MainBundle)
		{
			Connection = connection;
		}

		#endregion

		public CredentialsConnection Connection { get; set; }

		[Export("pleasantPasswordServerId")]
		public string PleasantPasswordServerId
		{
			get { return _pleasantPasswordServerId; }
			set
			{
				WillChangeValue("pleasantPasswordServerId");
				_pleasantPasswordServerId = value;
				DidChangeValue("pleasantPasswordServerId");
			}
		}

		[Export("pleasantPasswordServerName")]
		public string PleasantPasswordServerName
		{
			get { return _pleasantPasswordServerName; }
			set
			{
				WillChangeValue("pleasantPasswordServerName");
				_pleasantPasswordServerName = value;
				DidChangeValue("pleasantPasswordServerName");
			}
		}
	}
}
