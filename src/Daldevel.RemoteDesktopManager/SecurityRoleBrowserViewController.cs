using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityRoleBrowserViewController")]
	public class SecurityRoleBrowserViewController : BaseViewController
	{
		private readonly HashSet<string> _selected = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private string[] _available = new string[0];

		public SecurityRoleBrowserViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityRoleBrowserViewController(NSCoder coder) : base(coder)
		{
		}

		public SecurityRoleBrowserViewController(string[] roles) : base("SecurityRoleBrowserView", NSBundle.MainBundle)
		{
			foreach (var role in roles ?? new string[0])
			{
				if (!string.IsNullOrEmpty(role))
				{
					_selected.Add(TeamPassCore.ToRoleEntry(role));
				}
			}
		}

		[Outlet]
		NSTableView tvRoles { get; set; }

		/// <summary>The chosen roles, as the item keeps them.</summary>
		public string[] Roles
		{
			get { return _selected.OrderBy(r => r, StringComparer.CurrentCultureIgnoreCase).ToArray(); }
		}

		public void SetSelected(string roleName, bool selected)
		{
			var entry = TeamPassCore.ToRoleEntry(roleName);
			if (selected)
			{
				_selected.Add(entry);
			}
			else
			{
				_selected.Remove(entry);
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var manager = SecurityManager.DefaultManager;
			var names = manager != null
				? manager.GetAllRoles(false).Where(r => r != null && r.UserAccount != null).Select(r => r.UserAccount.FullName)
				: Enumerable.Empty<string>();

			_available = names
				.Concat(_selected.Select(r => r.Substring(TeamPassCore.RoleFlag.Length)))
				.Where(n => !string.IsNullOrEmpty(n))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();

			if (tvRoles != null)
			{
				tvRoles.ReloadData();
			}
		}
	}
}
