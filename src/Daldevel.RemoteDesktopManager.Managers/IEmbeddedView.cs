using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IEmbeddedView : IBaseEmbeddedView
	{
		string Text { get; set; }

		EmbeddedConnectionResult ConnectionResult { get; }

		IFormConnectionContainer EmbeddedContainer { get; set; }

		bool CanClose { get; }

		/// <summary>The session is connected.</summary>
		bool Connected { get; }

		/// <summary>The view shows a remote desktop (RDP) session.</summary>
		bool IsRDP { get; }

		bool Setup(Connection connection, OpenConnectionMode openConnectionMode);

		bool Connect();

		void Reconnect();

		void Disconnecting();

		void Terminate();

		void SetControlStates();

		void SaveOptions();
	}
}
