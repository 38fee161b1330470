using System;
using AppKit;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class WorkspacesManagerViewController : BaseViewController
	{
		private NSPopUpButton workspacesPopUp;

		public WorkspacesManagerViewController()
		{
			Title = UIResources.mnuWorkspaces;
		}

		/// <summary>The workspace chosen to open; null until OK is pressed on one.</summary>
		public Workspace Workspace { get; private set; }

		public override void LoadView()
		{
			var view = new BaseView();
			view.Frame = new CGRect(0, 0, 360, 40);

			workspacesPopUp = new NSPopUpButton(new CGRect(8, 8, 250, 24), false);
			workspacesPopUp.AddItems(WorkspaceManager.GetWorkspaceNames());
			view.AddSubview(workspacesPopUp);

			var deleteButton = new NSButton(new CGRect(266, 8, 86, 24));
			deleteButton.Title = UIResources.butDeleteWorkspace;
			deleteButton.Activated += (sender, e) => DeleteSelected();
			view.AddSubview(deleteButton);

			View = view;
		}

		private void DeleteSelected()
		{
			var name = workspacesPopUp.TitleOfSelectedItem;
			if (string.IsNullOrEmpty(name) || !WorkspaceManager.DeleteWorkspace(name))
			{
				return;
			}

			workspacesPopUp.RemoveItem(workspacesPopUp.IndexOfSelectedItem);
		}

		public override bool OnBeforeOKClick()
		{
			Workspace = WorkspaceManager.GetWorkspace(workspacesPopUp != null ? workspacesPopUp.TitleOfSelectedItem : null);
			return base.OnBeforeOKClick();
		}
	}
}
