using System;
using System.Windows.Forms;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	public static class DialogExtensions
	{
		public static DialogResult RunSheetForController(this BaseViewController controller, NSWindow window = null)
		{
			return DialogHelper.RunSheetForController(controller, window);
		}

		public static DialogResult ShowDialog(this BaseViewController controller, NSWindow window = null)
		{
			return DialogHelper.RunSheetForController(controller, window);
		}

		/// <summary>The controller's dialog as something that can be cancelled (closes it with Cancel).</summary>
		public static CancelButtonController AsCancelButtonController(this INSWindowController controller)
		{
			return new CancelButtonController(controller as BaseViewController);
		}
	}

	public class CancelButtonController
	{
		private readonly BaseViewController controller;

		public CancelButtonController(BaseViewController controller)
		{
			this.controller = controller;
		}

		public void CancelOperation(object sender)
		{
			controller?.DialogHost?.Close(DialogResult.Cancel);
		}
	}
}
