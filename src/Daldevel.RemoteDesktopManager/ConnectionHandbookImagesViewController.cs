using System;
using System.IO;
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
	[Register("ConnectionHandbookImagesViewController")]
	public class ConnectionHandbookImagesViewController : BaseViewController
	{
		private static readonly string[] ImageFileTypes = { "png", "jpg", "jpeg", "gif", "bmp", "svg" };

		private readonly Connection _connection;
		private HandbookImageItem[] _images = new HandbookImageItem[0];

		#region Constructors

		public ConnectionHandbookImagesViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionHandbookImagesViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionHandbookImagesViewController(Connection connection) : base(nameof(ConnectionHandbookImagesViewController), NSBundle.MainBundle)
		{
			_connection = connection;
			LoadImages();
		}

		#endregion

		[Outlet]
		private NSArrayController acImages { get; set; }

		[Export("images")]
		public NSArray Images
		{
			get { return NSArray.FromNSObjects(_images); }
		}

		public HandbookImageItem SelectedItem
		{
			get { return acImages != null ? acImages.SelectedObjects.OfType<HandbookImageItem>().FirstOrDefault() : null; }
		}

		[Action("butAddClick:")]
		private void ButAddClick(NSObject sender)
		{
			if (_connection == null)
			{
				return;
			}

			var panel = NSOpenPanel.OpenPanel;
			panel.CanChooseFiles = true;
			panel.CanChooseDirectories = false;
			panel.AllowsMultipleSelection = false;
			panel.AllowedFileTypes = ImageFileTypes;
			if (panel.RunModal() != (int)NSModalResponse.OK || panel.Url == null)
			{
				return;
			}

			var path = panel.Url.Path;
			var attachment = new AttachmentItem
			{
				ConnectionID = _connection.ID,
				Filename = Path.GetFileName(path),
				Title = Path.GetFileNameWithoutExtension(path),
				IsPrivate = true,
				PrivateSubType = PrivateAttachmentType.HandbookImage.ToString(),
				CreatedBy = Managers.SecurityManager.CurrentLoggedUserName,
			};

			try
			{
				var data = File.ReadAllBytes(path);
				attachment.Size = data.Length;
				DataSourceService.DataSource.Attachment.SaveAttachment(attachment, path, data);
			}
			catch (Exception ex)
			{
				global::RemoteDesktopManager.LogHelper.LogException(ex);
				UIService.ShowErrorMessage(ex.Message);
			}

			LoadImages();
		}

		[Action("butDeleteClick:")]
		private void ButDeleteClick(NSObject sender)
		{
			var item = SelectedItem;
			if (item == null || !string.Format(MsgResources.DoYouReallyWantToDeleteX, item.Title).AskYesNo())
			{
				return;
			}

			try
			{
				DataSourceService.DataSource.Attachment.DeleteAttachment(item.Item);
			}
			catch (Exception ex)
			{
				global::RemoteDesktopManager.LogHelper.LogException(ex);
			}

			LoadImages();
		}

		[Action("butInsertClick:")]
		private void ButInsertClick(NSObject sender)
		{
			if (SelectedItem != null && DialogHost != null)
			{
				DialogHost.Close(DialogResult.Abort);
			}
		}

		private void LoadImages()
		{
			var images = new AttachmentItem[0];
			try
			{
				if (_connection != null)
				{
					images = DataSourceService.DataSource.Attachment.GetPrivateAttachments(_connection, PrivateAttachmentType.HandbookImage).ToArray();
				}
			}
			catch (Exception ex)
			{
				global::RemoteDesktopManager.LogHelper.LogException(ex);
			}

			WillChangeValue("images");
			_images = images.Select(a => new HandbookImageItem(a)).ToArray();
			DidChangeValue("images");
		}

		/// <summary>An image of the list: the attachment, its title and its file name.</summary>
		public class HandbookImageItem : NSObject
		{
			public HandbookImageItem(AttachmentItem item)
			{
				Item = item;
			}

			public AttachmentItem Item { get; private set; }

			[Export("title")]
			public string Title
			{
				get { return string.IsNullOrEmpty(Item.Title) ? Item.Filename : Item.Title; }
			}

			[Export("filename")]
			public string Filename
			{
				get { return Item.Filename; }
			}
		}
	}
}
