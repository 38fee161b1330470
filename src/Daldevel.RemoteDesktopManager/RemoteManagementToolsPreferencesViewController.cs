using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RemoteManagementToolsPreferencesViewController")]
	public class RemoteManagementToolsPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public RemoteManagementToolsPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public RemoteManagementToolsPreferencesViewController()
			: base("RemoteManagementToolsPreferences")
		{
		}

		#endregion

		#region Variables

		readonly Daldevel.UIGrid.UIGrid _grid = new Daldevel.UIGrid.UIGrid();

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		public override void LoadView()
		{
			var box = _grid.CreateBox(UIResources.gbRemoteManagement);

			var aMTWebSecurityTypeRow = box.CreateRow();
			aMTWebSecurityTypeRow.AddCell(new UILabelCell(UIResources.lblAMTWebSecurityType, 200f, true));
			var aMTWebSecurityTypeCell = new UIPopUpButtonCell(200f);
			aMTWebSecurityTypeCell.Bind("content", this, "Model.AMTWebSecurityTypes", null);
			aMTWebSecurityTypeCell.Bind("selectedValue", this, "Model.AMTWebSecurityType", null);
			aMTWebSecurityTypeRow.AddCell(aMTWebSecurityTypeCell);

			var autoRefreshVMwareHostSystemCell = new UICheckBoxCell(UIResources.lblAutoRefreshVMwareHostSystem);
			autoRefreshVMwareHostSystemCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.AutoRefreshVMwareHostSystem", null);
			box.CreateRow().AddCell(autoRefreshVMwareHostSystemCell);

			var autoRefreshAwsVirtualMachinesCell = new UICheckBoxCell(UIResources.lblAutoRefreshAwsVirtualMachines);
			autoRefreshAwsVirtualMachinesCell.NativeButton.Bind(AppkitConstants.NSValueBinding, this, "Model.AutoRefreshAwsVirtualMachines", null);
			box.CreateRow().AddCell(autoRefreshAwsVirtualMachinesCell);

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
			Title = UIResources.gbRemoteManagement;

			base.Initialize();
		}

		#endregion
	}
}
