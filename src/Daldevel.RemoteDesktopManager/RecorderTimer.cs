using System.Timers;

namespace Daldevel.RemoteDesktopManager
{
	public class RecorderTimer : Timer
	{
		public object Data { get; set; }
	}
}
