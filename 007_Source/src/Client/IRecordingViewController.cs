// IRecordingViewController: a session view whose screen can be recorded (see Daldevel.RemoteDesktopManager.IRecordingViewController,
// what the recorder reads), which is also handed the result of its connection by the recorder's side.
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Client
{
	public interface IRecordingViewController : Daldevel.RemoteDesktopManager.IRecordingViewController
	{
		/// <summary>Sets the result of the connection the view shows (read through IEmbeddedView.ConnectionResult).</summary>
		new EmbeddedConnectionResult ConnectionResult { set; }
	}
}
