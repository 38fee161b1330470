using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class PasswordListHelper
	{
		/// <summary>
		/// The accounts in the order the entry asks for; Default keeps them as they are stored. Ties keep their stored order.
		/// </summary>
		public static PasswordListItem[] SortPasswordListItems(PasswordListItem[] items, PasswordListSortPriority sortPriority)
		{
			if (items == null)
			{
				return new PasswordListItem[0];
			}

			switch (sortPriority)
			{
				case PasswordListSortPriority.SortPriority:
					return items.OrderBy(i => i.SortPriority).ThenBy(i => i.User ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
				case PasswordListSortPriority.User:
					return items.OrderBy(i => i.User ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
				case PasswordListSortPriority.Description:
					return items.OrderBy(i => i.Description ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
				case PasswordListSortPriority.Host:
					return items.OrderBy(i => i.Host ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
				default:
					return items.ToArray();
			}
		}
	}
}
