using System;

namespace Daldevel.RemoteDesktopManager
{
	public class CheckOutStatePanel
	{
		/// <summary>Raised on the main thread when the states of the entries changed.</summary>
		public event EventHandler Refreshed;

		/// <summary>
		/// Tells the views of the panel that the check-out states were read again.
		/// </summary>
		public void Refresh()
		{
			var handler = Refreshed;
			if (handler == null)
			{
				return;
			}

			Kernel.UIService.Invoke(() => handler(this, EventArgs.Empty));
		}
	}
}
