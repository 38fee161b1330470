using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseConnectionViewController
	{
		private bool _isNew;

		/// <summary>The entry is being created (not yet saved).</summary>
		[Export("isNew")]
		public bool IsNew
		{
			get { return _isNew; }
			set
			{
				WillChangeValue("isNew");
				_isNew = value;
				DidChangeValue("isNew");
			}
		}

		/// <summary>How the page edits the entry (add, edit, template, read-only...).</summary>
		public ConnectionEditMode ConnectionEditMode { get; set; }

		/// <summary>The name the entry gets when the user leaves its name empty; a page that can make one overrides it.</summary>
		public virtual string DefaultName
		{
			get { return ConnectionModel != null ? (ConnectionModel.Name ?? string.Empty).Trim() : string.Empty; }
		}

		/// <summary>
		/// The user may save the entry in <paramref name="group"/>: add rights in the folder for a new entry, edit rights on
		/// the entry otherwise. Tells the user when access is denied.
		/// </summary>
		public bool CanSaveInGroup(string group, bool isNew)
		{
			var result = isNew ? SecurityManager.CanAddInGroup(group) : SecurityManager.CanEdit(Connection);
			if (result == null || result.Result)
			{
				return true;
			}

			result.ShowAccessDenied();
			return false;
		}
	}
}
