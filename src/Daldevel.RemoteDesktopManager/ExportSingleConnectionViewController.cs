using System;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ExportSingleConnectionViewController")]
	public class ExportSingleConnectionViewController : BaseViewController
	{
		private readonly Connection connection;
		private bool _includeEntry = true;

		#region Constructors

		public ExportSingleConnectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ExportSingleConnectionViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The dialog for the entry selected in the main window.</summary>
		public ExportSingleConnectionViewController(ConnectionExportType exportType) : base(nameof(ExportSingleConnectionViewController), NSBundle.MainBundle)
		{
			ExportType = exportType;

			var source = Forms.MainForm.Instance as IConnectionSource;
			connection = source != null ? source.CurrentConnection : null;
		}

		#endregion

		public ConnectionExportType ExportType { get; private set; }

		/// <summary>Export the entry itself (with its sub-entries); unchecked, only its sub-entries go to the file.</summary>
		[Export("includeEntry")]
		public bool IncludeEntry
		{
			get { return _includeEntry; }
			set
			{
				WillChangeValue("includeEntry");
				_includeEntry = value;
				DidChangeValue("includeEntry");
			}
		}

		/// <summary>The entry exported whole; null when only its sub-entries are.</summary>
		public Connection MainConnection
		{
			get { return IncludeEntry ? connection : null; }
		}

		/// <summary>The sub-entries of the entry, exported alone when the entry itself is not.</summary>
		public Connection[] Connections
		{
			get
			{
				if (connection == null || connection.Children == null)
				{
					return new Connection[0];
				}

				return connection.Children.Where(c => c != null).ToArray();
			}
		}

		/// <summary>The Include the entry box.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var includeEntry = new NSButton { Title = UIResources.lblIncludeEntry };
			includeEntry.SetButtonType(NSButtonType.Switch);
			includeEntry.Bind("value", this, "includeEntry", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(includeEntry);
		}

		/// <summary>OK needs something to export.</summary>
		public override bool OnBeforeOKClick()
		{
			if (connection == null || (MainConnection == null && Connections.Length == 0))
			{
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
