using System;
using AppKit;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class ExtensionsManagerViewController : BaseViewController
	{
		private const int RowHeight = 22;
		private const int Width = 480;

		public ExtensionsManagerViewController()
		{
			Title = UIResources.mnuExtensionsManager;
		}

		public override void LoadView()
		{
			var addOns = AddOnManager.AddOnDescriptors;
			var height = (Math.Max(1, addOns.Length) + 1) * RowHeight + 24;

			var view = new BaseView();
			view.Frame = new CGRect(0, 0, Width, height);

			var top = height - 8;
			for (var i = 0; i < addOns.Length; i++)
			{
				top -= RowHeight;
				var addOn = addOns[i];
				var line = NSTextField.CreateLabel(string.Format("{0} ({1})", addOn.Name, AddOnManager.ToString(addOn.AddOnType)));
				line.Frame = new CGRect(8, top, Width - 16, RowHeight);
				view.AddSubview(line);
			}

			var openFolder = new NSButton(new CGRect(8, 8, Width - 16, RowHeight));
			openFolder.Title = UIResources.butOpenExtensionsFolder;
			openFolder.Activated += (sender, e) => NSWorkspace.SharedWorkspace.OpenFile(FileManager.ExtensionsDirectory);
			view.AddSubview(openFolder);

			View = view;
		}
	}
}
