using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PermissionEditorView")]
	public class PermissionEditorView : BaseView
	{
		private bool _isCustom;
		private RoleAssignmentModel[] _roles = new RoleAssignmentModel[0];

		public PermissionEditorView()
		{
		}

		public PermissionEditorView(CGRect frame) : base(frame)
		{
		}

		public PermissionEditorView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PermissionEditorView(NSCoder coder) : base(coder)
		{
		}

		public SecurityRoleDataSourceRight DataSourceRight { get; set; }

		public ISecurityManager Manager { get; set; }

		/// <summary>
		/// Set when the right is given to the checked roles only; clear when it keeps its default.
		/// </summary>
		[Export("isCustom")]
		public bool IsCustom
		{
			get { return _isCustom; }
			set
			{
				WillChangeValue("isCustom");
				_isCustom = value;
				DidChangeValue("isCustom");
			}
		}

		/// <summary>
		/// The roles of the data source, each checked when given the right.
		/// </summary>
		[Export("roles")]
		public RoleAssignmentModel[] Roles
		{
			get { return _roles; }
			set
			{
				WillChangeValue("roles");
				_roles = value ?? new RoleAssignmentModel[0];
				DidChangeValue("roles");
			}
		}

		public void LoadDataSourcePermission(IPermissionsProvider provider)
		{
			var allowed = provider?.GetAllowedRoles(DataSourceRight);
			var roles = Manager != null ? Manager.GetAllRoles(false) ?? new RoleEntity[0] : new RoleEntity[0];

			Roles = roles
				.Select(r => r.UserSecurity?.Name)
				.Where(n => !string.IsNullOrEmpty(n))
				.Select(n => new RoleAssignmentModel(new RoleAssignment
				{
					UserName = n,
					IsMember = allowed != null && allowed.Contains(n, StringComparer.OrdinalIgnoreCase),
				}))
				.ToArray();
			IsCustom = allowed != null;
		}

		/// <summary>
		/// A right given to some roles names at least one.
		/// </summary>
		public bool CanSaveFromControls()
		{
			if (IsCustom && !Roles.Any(r => r.IsMember))
			{
				MessageHelper.ShowError(string.Format(MsgResources.SelectAtLeastOneRoleOrKeepTheDefault, DataSourceRight));
				return false;
			}

			return true;
		}

		public void SavePermission(IPermissionsProvider provider)
		{
			if (provider == null)
			{
				return;
			}

			provider.SetAllowedRoles(DataSourceRight, IsCustom ? Roles.Where(r => r.IsMember).Select(r => r.UserName).ToArray() : null);
		}
	}
}
