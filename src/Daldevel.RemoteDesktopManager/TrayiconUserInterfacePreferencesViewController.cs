using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TrayiconUserInterfacePreferencesViewController")]
	public class TrayiconUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public TrayiconUserInterfacePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public TrayiconUserInterfacePreferencesViewController()
			: base("TrayiconUserInterfacePreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.butTrayIcon);

			var showOnlyFavoriteInTrayIconCell = new UICheckBoxCell(UIResources.lblShowOnlyFavoriteInTrayIcon);
			showOnlyFavoriteInTrayIconCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ShowOnlyFavoriteInTrayIcon", null);
			box.CreateRow().AddCell(showOnlyFavoriteInTrayIconCell);

			var showCredentialInTrayIconCell = new UICheckBoxCell(UIResources.lblShowCredentialInTrayIcon);
			showCredentialInTrayIconCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.ShowCredentialInTrayIcon", null);
			box.CreateRow().AddCell(showCredentialInTrayIconCell);

			var trayiconIncludeSessionsCell = new UICheckBoxCell(UIResources.lblTrayiconIncludeSessions);
			trayiconIncludeSessionsCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TrayiconIncludeSessions", null);
			box.CreateRow().AddCell(trayiconIncludeSessionsCell);

			var trayiconIncludeOpenedSessionsCell = new UICheckBoxCell(UIResources.lblTrayiconIncludeOpenedSessions);
			trayiconIncludeOpenedSessionsCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TrayiconIncludeOpenedSessions", null);
			box.CreateRow().AddCell(trayiconIncludeOpenedSessionsCell);

			var trayiconIncludeMRUCell = new UICheckBoxCell(UIResources.lblTrayiconIncludeMRU);
			trayiconIncludeMRUCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TrayiconIncludeMRU", null);
			box.CreateRow().AddCell(trayiconIncludeMRUCell);

			var trayiconIncludeQuickConnectCell = new UICheckBoxCell(UIResources.lblTrayiconIncludeQuickConnect);
			trayiconIncludeQuickConnectCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TrayiconIncludeQuickConnect", null);
			box.CreateRow().AddCell(trayiconIncludeQuickConnectCell);

			var trayiconIncludeDataSourcesCell = new UICheckBoxCell(UIResources.lblTrayiconIncludeDataSources);
			trayiconIncludeDataSourcesCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.TrayiconIncludeDataSources", null);
			box.CreateRow().AddCell(trayiconIncludeDataSourcesCell);

			var gridView = _grid.GetView();

			View = new BaseView(new CGRect(0, 0, (nfloat)Math.Max(410, (double)gridView.Frame.Width), gridView.Frame.Height + 20));

			View.AddSubview(gridView);

			View.AddConstraints(new[]
			{
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0),
				NSLayoutConstraint.Create(gridView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0)
			});
		}

		protected override void Initialize()
		{
			Title = UIResources.butTrayIcon;

			base.Initialize();
		}

		#endregion
	}
}
