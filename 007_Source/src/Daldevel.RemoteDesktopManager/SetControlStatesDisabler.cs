// Holds the menus' state refresh while a batch of changes runs (using (new SetControlStatesDisabler(true)) { ... }):
// at the end, the main window refreshes its menus once, when asked.
using System;

namespace Daldevel.RemoteDesktopManager
{
	public sealed class SetControlStatesDisabler : IDisposable
	{
		private readonly bool setControlStatesOnDispose;
		private bool disposed;

		public SetControlStatesDisabler(bool setControlStatesOnDispose)
		{
			this.setControlStatesOnDispose = setControlStatesOnDispose;
			App.DisableSetControlStates();
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			disposed = true;
			App.EnableSetControlStates(setControlStatesOnDispose);
		}
	}
}
