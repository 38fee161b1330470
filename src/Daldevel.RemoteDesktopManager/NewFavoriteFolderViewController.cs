using System;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NewFavoriteFolderViewController")]
	public class NewFavoriteFolderViewController : BaseViewController
	{
		private string _folder = string.Empty;

		public NewFavoriteFolderViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NewFavoriteFolderViewController(NSCoder coder) : base(coder)
		{
		}

		public NewFavoriteFolderViewController(string parentFolder) : base("NewFavoriteFolderView", NSBundle.MainBundle)
		{
			ParentFolder = parentFolder ?? string.Empty;
		}

		/// <summary>The folder the new one is made under (empty: at the top).</summary>
		public string ParentFolder { get; private set; }

		/// <summary>The name of the new folder.</summary>
		[Export("folder")]
		public string Folder
		{
			get { return _folder; }
			set
			{
				WillChangeValue("folder");
				_folder = value ?? string.Empty;
				DidChangeValue("folder");
			}
		}

		public override bool OnBeforeOKClick()
		{
			Folder = Folder.Trim().Trim('\\');
			if (string.IsNullOrEmpty(Folder))
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheNameIsRequired);
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
