// Helpers of the WebKit views the embedded browsers use: opening an address, telling the frames of a page apart.
using System;
using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class WebFrameExtensions
	{
		/// <summary>
		/// True when <paramref name="frame"/> is this frame or one of the frames inside it.
		/// </summary>
		public static bool IsSameWebFrameOrChild(this WebFrame webFrame, WebFrame frame)
		{
			for (var current = frame; current != null; current = current.ParentFrame)
			{
				if (current == webFrame)
				{
					return true;
				}
			}

			return false;
		}
	}
}
