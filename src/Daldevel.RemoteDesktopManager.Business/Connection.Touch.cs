using System;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		public Task TouchAsync(TouchMode mode)
		{
			return Task.Run(() =>
			{
				try
				{
					LogManager.LogConnectionInformation(this, GetTouchMessage(mode));
				}
				catch (Exception ex)
				{
					LogManager.LogSilentError(ex);
				}
			});
		}

		private static string GetTouchMessage(TouchMode mode)
		{
			switch (mode)
			{
				case TouchMode.Export:
					return "Exported";
				default:
					return mode.ToString();
			}
		}
	}
}
