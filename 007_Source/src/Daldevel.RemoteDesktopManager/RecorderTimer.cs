// RecorderTimer: the timer that asks for the frames of a recording; Data is the session view being recorded.
using System.Timers;

namespace Daldevel.RemoteDesktopManager
{
	public class RecorderTimer : Timer
	{
		public object Data { get; set; }
	}
}
