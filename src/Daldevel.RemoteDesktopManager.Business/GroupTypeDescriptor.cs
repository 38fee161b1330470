namespace Daldevel.RemoteDesktopManager.Business
{
	public static class GroupTypeDescriptor
	{
		public const char GroupSeparator = '\\';

		/// <summary>
		/// The folder path of <paramref name="group"/> placed under <paramref name="parentGroup"/>; either one alone
		/// when the other is empty.
		/// </summary>
		public static string Merge(string parentGroup, string group)
		{
			var parent = (parentGroup ?? string.Empty).Trim(GroupSeparator);
			var child = (group ?? string.Empty).Trim(GroupSeparator);

			if (parent.Length == 0)
			{
				return child;
			}

			if (child.Length == 0)
			{
				return parent;
			}

			return parent + GroupSeparator + child;
		}
	}
}
