using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionStringViewController")]
	public class ConnectionStringViewController : BaseViewController
	{
		private string _connectionString = string.Empty;
		private string _userName = string.Empty;
		private string _password = string.Empty;
		private string _warning = string.Empty;
		private NSObject _state;

		public ConnectionStringViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionStringViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionStringViewController() : base("ConnectionStringView", NSBundle.MainBundle)
		{
		}

		[Export(Constants.ConnectionString)]
		public string ConnectionString
		{
			get { return _connectionString; }
			set { SetProperty(ref _connectionString, value ?? string.Empty, Constants.ConnectionString); }
		}

		[Export(Constants.UserName)]
		public string UserName
		{
			get { return _userName; }
			set { SetProperty(ref _userName, value ?? string.Empty, Constants.UserName); }
		}

		[Export(Constants.Password)]
		public string Password
		{
			get { return _password; }
			set { SetProperty(ref _password, value ?? string.Empty, Constants.Password); }
		}

		/// <summary>
		/// A warning the owner shows under the string (a provider that is not supported...); empty for none.
		/// </summary>
		[Export(Constants.Warning)]
		public string Warning
		{
			get { return _warning; }
			set { SetProperty(ref _warning, value ?? string.Empty, Constants.Warning); }
		}

		/// <summary>
		/// The owner's state of the editor (as its binding gives it).
		/// </summary>
		[Export(Constants.State)]
		public NSObject State
		{
			get { return _state; }
			set { SetProperty(ref _state, value, Constants.State); }
		}

		private void SetProperty<T>(ref T field, T value, string key)
		{
			WillChangeValue(key);
			field = value;
			DidChangeValue(key);
		}
	}
}
