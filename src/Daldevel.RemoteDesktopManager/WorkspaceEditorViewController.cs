using System;
using AppKit;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class WorkspaceEditorViewController : BaseViewController
	{
		private readonly Workspace workspace;
		private NSTextField nameField;

		public WorkspaceEditorViewController(Workspace workspace)
		{
			this.workspace = workspace;
			Title = UIResources.mnuNewWorkspace;
		}

		public Workspace Workspace
		{
			get { return workspace; }
		}

		public override void LoadView()
		{
			var view = new BaseView();
			view.Frame = new CGRect(0, 0, 360, 64);

			var label = NSTextField.CreateLabel(UIResources.lblWorkspaceName);
			label.Frame = new CGRect(8, 36, 344, 20);
			view.AddSubview(label);

			nameField = new NSTextField(new CGRect(8, 8, 344, 22));
			nameField.StringValue = workspace != null && workspace.Name != null ? workspace.Name : string.Empty;
			view.AddSubview(nameField);

			View = view;
		}

		public override bool OnBeforeOKClick()
		{
			var name = nameField != null ? nameField.StringValue.Trim() : string.Empty;
			if (string.IsNullOrEmpty(name))
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheWorkspaceNameIsRequired);
				return false;
			}

			if (WorkspaceManager.GetWorkspace(name) != null && !Kernel.UIService.ShowConfirmationMessage(MsgResources.AWorkspaceWithThisNameExistsReplaceIt))
			{
				return false;
			}

			workspace.Name = name;
			return base.OnBeforeOKClick();
		}
	}
}
