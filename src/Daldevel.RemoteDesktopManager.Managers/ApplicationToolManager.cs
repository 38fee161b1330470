using System;
using System.Collections.Generic;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ApplicationToolManager
	{
		private static readonly Dictionary<Guid, IApplicationToolAddOn> addOns = new Dictionary<Guid, IApplicationToolAddOn>();

		/// <summary>
		/// Keeps an application tool add-on that was loaded (one per add-on ID).
		/// </summary>
		public static void RegisterAddOn(IApplicationToolAddOn applicationToolAddOn, bool isAddOn)
		{
			if (applicationToolAddOn != null)
			{
				addOns[applicationToolAddOn.AddOnID] = applicationToolAddOn;
			}
		}
	}
}
