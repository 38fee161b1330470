using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionLogCloseConnectionCommentViewController")]
	public class ConnectionLogCloseConnectionCommentViewController : BaseViewController
	{
		private string _connectionName;
		private bool _isRequired;
		private string _message;
		private bool _isReadOnly;

		#region Constructors

		public ConnectionLogCloseConnectionCommentViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionLogCloseConnectionCommentViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionLogCloseConnectionCommentViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ConnectionLogCloseConnectionCommentViewController() : base(nameof(ConnectionLogCloseConnectionCommentViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("connectionName")]
		public string ConnectionName
		{
			get { return _connectionName; }
			set
			{
				WillChangeValue("connectionName");
				_connectionName = value;
				DidChangeValue("connectionName");
			}
		}

		public DateTime StartDate { get; set; }

		public DateTime EndDate { get; set; }

		[Export("isRequired")]
		public bool IsRequired
		{
			get { return _isRequired; }
			set
			{
				WillChangeValue("isRequired");
				_isRequired = value;
				DidChangeValue("isRequired");
			}
		}

		[Export("message")]
		public string Message
		{
			get { return _message; }
			set
			{
				WillChangeValue("message");
				_message = value;
				DidChangeValue("message");
			}
		}

		[Export("isReadOnly")]
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				WillChangeValue("isReadOnly");
				_isReadOnly = value;
				DidChangeValue("isReadOnly");
			}
		}

		public void LoadDataInControls(string connectionName, DateTime? startDate, DateTime? endDate)
		{
			ConnectionName = connectionName;
			StartDate = startDate ?? DateTime.MinValue;
			EndDate = endDate ?? DateTime.Now;
		}

		public void ReadOnly()
		{
			IsReadOnly = true;
		}

		public override bool OnBeforeOKClick()
		{
			return !IsRequired || IsReadOnly || !string.IsNullOrWhiteSpace(Message);
		}
	}
}
