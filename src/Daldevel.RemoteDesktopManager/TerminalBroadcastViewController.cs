using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class TerminalBroadcastViewController : BaseViewController
	{
		private const int RowHeight = 24;
		private const int Width = 360;

		private readonly IEmbeddedContainerView[] terminals;
		private readonly List<NSButton> checkBoxes = new List<NSButton>();

		public TerminalBroadcastViewController(IEnumerable<IEmbeddedContainerView> terminals)
		{
			this.terminals = (terminals ?? Enumerable.Empty<IEmbeddedContainerView>()).ToArray();
			Title = Properties.UIResources.mnuManageBroadcast;
		}

		public override void LoadView()
		{
			var height = Math.Max(1, terminals.Length) * RowHeight + 16;
			var view = new BaseView();
			view.Frame = new CGRect(0, 0, Width, height);

			for (var i = 0; i < terminals.Length; i++)
			{
				var terminal = terminals[i];
				var checkBox = new NSButton(new CGRect(8, height - 8 - (i + 1) * RowHeight, Width - 16, RowHeight));
				checkBox.SetButtonType(NSButtonType.Switch);
				checkBox.Title = terminal.Connection != null ? terminal.Connection.Name : string.Empty;
				checkBox.State = TerminalBroadcastManager.IsBroadcasting(terminal) ? NSCellStateValue.On : NSCellStateValue.Off;
				checkBoxes.Add(checkBox);
				view.AddSubview(checkBox);
			}

			View = view;
		}

		public override bool OnBeforeOKClick()
		{
			for (var i = 0; i < checkBoxes.Count; i++)
			{
				if (checkBoxes[i].State == NSCellStateValue.On)
				{
					TerminalBroadcastManager.StartBroadcasting(terminals[i]);
				}
				else
				{
					TerminalBroadcastManager.StopBroadcasting(terminals[i]);
				}
			}

			return base.OnBeforeOKClick();
		}
	}
}
