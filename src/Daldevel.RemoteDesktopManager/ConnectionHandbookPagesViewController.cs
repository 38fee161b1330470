using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionHandbookPagesViewController")]
	public class ConnectionHandbookPagesViewController : BaseViewController
	{
		private readonly Connection _connection;
		private readonly List<HandbookPageItem> _pages = new List<HandbookPageItem>();
		private bool _changed;

		#region Constructors

		public ConnectionHandbookPagesViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionHandbookPagesViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionHandbookPagesViewController(Connection connection, ConnectionHandbookPage[] pages) : base(nameof(ConnectionHandbookPagesViewController), NSBundle.MainBundle)
		{
			_connection = connection;
			_pages.AddRange((pages ?? new ConnectionHandbookPage[0]).Select(p => new HandbookPageItem(p)));
		}

		#endregion

		[Outlet]
		private NSArrayController acPages { get; set; }

		public Connection Connection
		{
			get { return _connection; }
		}

		/// <summary>True once a page was renamed, deleted or made the default.</summary>
		public bool Changed
		{
			get { return _changed; }
		}

		/// <summary>The pages as they are now, in the order of the list.</summary>
		public HandbookPageItem[] HandbookPages
		{
			get { return _pages.ToArray(); }
		}

		[Export("handbookPages")]
		public NSArray HandbookPagesArray
		{
			get { return NSArray.FromNSObjects(_pages.ToArray()); }
		}

		public HandbookPageItem SelectedItem
		{
			get { return acPages != null ? acPages.SelectedObjects.OfType<HandbookPageItem>().FirstOrDefault() : null; }
		}

		[Action("butDeleteClick:")]
		private void ButDeleteClick(NSObject sender)
		{
			var item = SelectedItem;
			if (item == null || !string.Format(MsgResources.DoYouReallyWantToDeleteX, item.Page.DisplayName).AskYesNo())
			{
				return;
			}

			_pages.Remove(item);
			SetChanged();
		}

		[Action("butRenameClick:")]
		private void ButRenameClick(NSObject sender)
		{
			var item = SelectedItem;
			if (item == null)
			{
				return;
			}

			var name = UIService.ShowTextFieldDialog(UIResources.lblName, item.Page.Name);
			if (string.IsNullOrEmpty(name) || name == item.Page.Name)
			{
				return;
			}

			if (_pages.Any(p => p != item && string.Equals(p.Page.DisplayName, name, StringComparison.CurrentCultureIgnoreCase)))
			{
				MsgResources.ThisNameAlreadyExists.ShowWarning();
				return;
			}

			item.Name = name;
			SetChanged();
		}

		[Action("butSetDefaultClick:")]
		private void ButSetDefaultClick(NSObject sender)
		{
			var item = SelectedItem;
			if (item == null)
			{
				return;
			}

			foreach (var page in _pages)
			{
				page.IsDefault = page == item;
			}

			SetChanged();
		}

		[Action("butInsertLinkClick:")]
		private void ButInsertLinkClick(NSObject sender)
		{
			if (SelectedItem != null && DialogHost != null)
			{
				DialogHost.Close(DialogResult.Abort);
			}
		}

		private void SetChanged()
		{
			WillChangeValue("handbookPages");
			_changed = true;
			DidChangeValue("handbookPages");
		}

		/// <summary>A page of the list: its name, and whether it is the page shown first.</summary>
		public class HandbookPageItem : NSObject
		{
			public HandbookPageItem(ConnectionHandbookPage page)
			{
				Page = page;
			}

			public ConnectionHandbookPage Page { get; private set; }

			[Export("name")]
			public string Name
			{
				get { return Page.DisplayName; }
				set
				{
					WillChangeValue("name");
					Page.Name = value;
					DidChangeValue("name");
				}
			}

			[Export("isDefault")]
			public bool IsDefault
			{
				get { return Page.Default; }
				set
				{
					WillChangeValue("isDefault");
					Page.Default = value;
					DidChangeValue("isDefault");
				}
			}
		}
	}
}
