using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPasswordSafeEntryViewController")]
	public class SelectPasswordSafeEntryViewController : BaseViewController
	{
		private string _database;
		private string _passwordSafeUuid;
		private string _passwordSafeName;

		#region Constructors

		public SelectPasswordSafeEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPasswordSafeEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPasswordSafeEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectPasswordSafeEntryViewController(string database) : base(nameof(SelectPasswordSafeEntryViewController), NSBundle.MainBundle)
		{
			Database = database;
		}

		#endregion

		[Export("database")]
		public string Database
		{
			get { return _database; }
			set
			{
				WillChangeValue("database");
				_database = value;
				DidChangeValue("database");
			}
		}

		public PasswordSafeReader PasswordSafeReader { get; set; }

		[Export("passwordSafeUuid")]
		public string PasswordSafeUuid
		{
			get { return _passwordSafeUuid; }
			set
			{
				WillChangeValue("passwordSafeUuid");
				_passwordSafeUuid = value;
				DidChangeValue("passwordSafeUuid");
			}
		}

		[Export("passwordSafeName")]
		public string PasswordSafeName
		{
			get { return _passwordSafeName; }
			set
			{
				WillChangeValue("passwordSafeName");
				_passwordSafeName = value;
				DidChangeValue("passwordSafeName");
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			PasswordSafeReader = new PasswordSafeReader(Database);
		}
	}
}
