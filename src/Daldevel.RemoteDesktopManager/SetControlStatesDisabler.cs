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
