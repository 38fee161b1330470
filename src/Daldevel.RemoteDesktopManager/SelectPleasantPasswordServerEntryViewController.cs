using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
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

		/// <summary>The fields of the entry's ID and name.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			foreach (var field in new[] { (UIResources.lblId, "pleasantPasswordServerId"), (UIResources.lblName, "pleasantPasswordServerName") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", this, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}
		}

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
