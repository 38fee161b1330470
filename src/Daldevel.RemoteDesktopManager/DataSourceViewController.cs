using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceViewController")]
	public class DataSourceViewController : BaseViewController
	{
		private readonly BaseConnectionDataSource _dataSource;
		private string _name;
		private string _userName;
		private string _host;
		private string _database;
		private string _password;

		public DataSourceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataSourceViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceViewController(BaseConnectionDataSource dataSource) : base(nameof(DataSourceViewController), NSBundle.MainBundle)
		{
			_dataSource = dataSource;
			_name = dataSource?.Name ?? string.Empty;
			_userName = dataSource?.ConnectionUserName ?? string.Empty;

			switch (dataSource)
			{
				case MySQLConnectionDataSource mySql:
					_host = mySql.Host;
					_database = mySql.Database;
					_userName = mySql.User ?? _userName;
					_password = mySql.Password;
					break;
				case DatabaseConnectionDataSource database:
					_database = database.Database;
					break;
				case XmlConnectionDataSource xml:
					_database = xml.FileName;
					_password = xml.MasterKeyPassword;
					break;
			}
		}

		public BaseConnectionDataSource DataSource => _dataSource;

		[Export("typeName")]
		public string TypeName => _dataSource?.TypeName ?? string.Empty;

		[Export("name")]
		public string Name
		{
			get { return _name; }
			set
			{
				WillChangeValue("name");
				_name = value;
				DidChangeValue("name");
			}
		}

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
			}
		}

		/// <summary>The server of a database data source.</summary>
		[Export("host")]
		public string Host
		{
			get { return _host; }
			set
			{
				WillChangeValue("host");
				_host = value;
				DidChangeValue("host");
			}
		}

		/// <summary>The database of a server, or the file of a file data source.</summary>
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

		/// <summary>The password of the server's user, or the master key of an XML file.</summary>
		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value;
				DidChangeValue("password");
			}
		}

		/// <summary>The fields of the name and user name, and of the server, database or file and password its type takes.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var fields = new List<(NSTextField Field, string Key)>
			{
				(new NSTextField { PlaceholderString = UIResources.lblName }, "name"),
				(new NSTextField { PlaceholderString = UIResources.lblUserName }, "userName")
			};
			switch (_dataSource)
			{
				case MySQLConnectionDataSource _:
					fields.Add((new NSTextField { PlaceholderString = UIResources.lblHost }, "host"));
					fields.Add((new NSTextField { PlaceholderString = UIResources.lblDatabase }, "database"));
					fields.Add((new NSSecureTextField { PlaceholderString = UIResources.lblPassword }, "password"));
					break;
				case DatabaseConnectionDataSource _:
					fields.Add((new NSTextField { PlaceholderString = UIResources.lblDatabase }, "database"));
					break;
				case XmlConnectionDataSource _:
					fields.Add((new NSTextField { PlaceholderString = MsgResources.File }, "database"));
					fields.Add((new NSSecureTextField { PlaceholderString = UIResources.lblPassword }, "password"));
					break;
			}

			foreach (var field in fields)
			{
				field.Field.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field.Field);
			}
		}

		/// <summary>
		/// A data source needs a name; the edits go to the data source only when the dialog is accepted.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (_dataSource == null || !base.OnBeforeOKClick())
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(Name))
			{
				MessageHelper.ShowError(MsgResources.TheDataSourceNameIsRequired);
				return false;
			}

			_dataSource.Name = Name.Trim();
			_dataSource.ConnectionUserName = UserName ?? string.Empty;

			switch (_dataSource)
			{
				case MySQLConnectionDataSource mySql:
					mySql.Host = Host;
					mySql.Database = Database;
					mySql.User = UserName;
					mySql.Password = Password;
					break;
				case DatabaseConnectionDataSource database:
					database.Database = Database;
					break;
				case XmlConnectionDataSource xml:
					xml.FileName = Database;
					xml.MasterKeyPassword = Password;
					break;
			}

			return true;
		}
	}
}
