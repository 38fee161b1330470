using System;
using Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IBaseMenuManager
	{
		IToolStripMenuItem[] Menus { get; }

		void SetControlStates();
	}

	public interface IEmbeddedMenuManager : IBaseMenuManager
	{
	}

	public abstract class BaseMenuManager : IBaseMenuManager
	{
		/// <summary>
		/// The top items of this manager's menu.
		/// </summary>
		public virtual IToolStripMenuItem[] Menus
		{
			get { return new IToolStripMenuItem[0]; }
		}

		/// <summary>
		/// Refreshes which items show, are enabled and are checked.
		/// </summary>
		public void SetControlStates()
		{
			InternalSetControlStates();
		}

		protected virtual void InternalSetControlStates()
		{
		}

		/// <summary>
		/// The command of items that only open a sub-menu: choosing them does nothing.
		/// </summary>
		public void emptySelector(object sender, EventArgs e)
		{
		}
	}
}
