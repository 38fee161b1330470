using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Client
{
	public interface IRecordingViewController : Daldevel.RemoteDesktopManager.IRecordingViewController
	{
		/// <summary>Sets the result of the connection the view shows (read through IEmbeddedView.ConnectionResult).</summary>
		new EmbeddedConnectionResult ConnectionResult { set; }
	}
}
