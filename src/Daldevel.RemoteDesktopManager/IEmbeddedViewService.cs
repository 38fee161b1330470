using AppKit;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public interface IEmbeddedViewService : IService
	{
		int ConnectionCount { get; }
		IEmbeddedConnectionConnected[] EmbeddedConnectionsConnected { get; }
		void FocusDashboard();
		IBaseEmbeddedView GetEmbeddedView(Connection connection);
		IBaseEmbeddedView GetEmbeddedView(EmbeddedConnectionResult embeddedConnectionResult);
		void OpenReportViewer(ReportDescriptor descriptor, ReportResult reportResult, IImage image);
	}
}
