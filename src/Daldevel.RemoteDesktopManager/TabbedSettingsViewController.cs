using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A session editor made of tabs (as the Apple Remote Desktop editor): each tab edits the entry's model, and OK
	/// takes every tab's.
	/// </summary>
	public abstract class TabbedSettingsViewController : BaseSettingsViewController
	{
		private readonly TabPage<BaseSettingsViewController>[] _tabViewController;

		protected TabbedSettingsViewController(IConnectionTypeDescriptor descriptor, params TabPage<BaseSettingsViewController>[] tabs)
			: base(descriptor, null, null)
		{
			_tabViewController = tabs;
		}

		public override void LoadView()
		{
			View = new BaseView();
			var tabView = new NSTabView { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable };

			_tabViewController.ForEach(c =>
			{
				c.ViewController.Bind("Connection", this);
				c.ViewController.IsNew = IsNew;
				tabView.Add(new NSTabViewItem { Label = c.Label, View = c.ViewController.View });
			});

			var size = new CGSize(_tabViewController.Max(c => c.ViewController.View.Frame.Width), _tabViewController.Max(c => c.ViewController.View.Frame.Height));
			tabView.SetFrameSize(size);
			View.PreferredSize = size;
			View.SetFrameSize(size);
			View.AddSubview(tabView);
		}

		public override bool OnBeforeOKClick()
		{
			var res = base.OnBeforeOKClick();
			_tabViewController.ForEach(c => res &= c.ViewController.OnBeforeOKClick());
			return res;
		}

		protected override void ConnectionEditModeChanged()
		{
			base.ConnectionEditModeChanged();
			_tabViewController.ForEach(c => c.ViewController.ConnectionEditMode = ConnectionEditMode);
		}

		protected override void Dispose(bool disposing)
		{
			_tabViewController.ForEach(c => c.ViewController?.Dispose());
			base.Dispose(disposing);
		}
	}
}
