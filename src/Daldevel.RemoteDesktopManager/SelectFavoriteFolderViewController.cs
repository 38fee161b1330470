using System;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectFavoriteFolderViewController")]
	public class SelectFavoriteFolderViewController : BaseViewController
	{
		private string _folderName = string.Empty;

		#region Constructors

		public SelectFavoriteFolderViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectFavoriteFolderViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectFavoriteFolderViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectFavoriteFolderViewController() : base(nameof(SelectFavoriteFolderViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		/// <summary>The folders to pick from, by name.</summary>
		[Export("folderNames")]
		public NSArray FolderNames
		{
			get { return NSArray.FromStrings(FavoriteManager.Folders.Select(f => f.Name ?? string.Empty).ToArray()); }
		}

		/// <summary>The folder picked; empty for the root folder.</summary>
		[Export("folderName")]
		public string FolderName
		{
			get { return _folderName; }
			set
			{
				WillChangeValue("folderName");
				_folderName = value ?? string.Empty;
				DidChangeValue("folderName");
			}
		}

		/// <summary>
		/// Only a folder of the favorites can be picked.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!FavoriteManager.Folders.Any(f => string.Equals(f.Name ?? string.Empty, FolderName, StringComparison.CurrentCultureIgnoreCase)))
			{
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
