using System;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public class EmbeddedWebBrowserFrameLoadDelegate : BaseWebFrameLoadDelegate
	{
		private readonly EmbeddedWebBrowserPagerViewController controller;
		private readonly int delay;

		public EmbeddedWebBrowserFrameLoadDelegate(EmbeddedWebBrowserPagerViewController controller, int delay)
			: base(controller != null && controller.IgnoreCertificateErrors, true)
		{
			this.controller = controller;
			this.delay = delay;
		}

		public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
		{
			if (sender != null && sender.MainFrame.IsSameWebFrameOrChild(forFrame) && controller.EmbeddedContainer != null)
			{
				controller.EmbeddedContainer.IsProcessing = true;
			}
		}

		public override void FinishedLoad(WebView sender, WebFrame forFrame)
		{
			if (sender == null || sender.MainFrame != forFrame)
			{
				return;
			}

			if (controller.EmbeddedContainer != null)
			{
				controller.EmbeddedContainer.IsProcessing = false;
			}

			if (delay <= 0)
			{
				controller.ProcessAction();
				return;
			}

			var timer = new System.Timers.Timer(delay) { AutoReset = false };
			timer.Elapsed += (s, e) =>
			{
				timer.Dispose();
				Kernel.UIService.Invoke(controller.ProcessAction);
			};
			timer.Start();
		}
	}
}
