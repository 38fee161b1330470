/*
 * Implements IEmbeddedViewService by passing each call through to the static EmbeddedViewManager,
 * so code that uses the interface works with the manager's shared state. The only added logic is
 * an interface cast in Close, a null guard in ReloadSessionTools, and building a report viewer
 * controller in OpenReportViewer.
 */
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Services;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public class EmbeddedViewService : IEmbeddedViewService
	{
		public int ConnectionCount
		{
			get
			{
				return EmbeddedViewManager.ConnectionCount;
			}
		}

		public Connection CurrentConnection
		{
			get
			{
				return EmbeddedViewManager.CurrentConnection;
			}
		}

		public IEmbeddedConnectionConnected[] EmbeddedConnectionsConnected
		{
			get
			{
				return EmbeddedViewManager.EmbeddedConnectionsConnected;
			}
		}

		public bool IsDashboardCurrent
		{
			get
			{
				return EmbeddedViewManager.IsDashboardCurrent;
			}
		}

		public string ServiceName
		{
			get
			{
				// Returns the class name, "EmbeddedViewService".
				return nameof(EmbeddedViewService);
			}
		}

		public void Close(IForm childForm)
		{
			// The as cast passes null to the manager when the form does not implement
			// IFormConnectionContainer.
			EmbeddedViewManager.Close(childForm as IFormConnectionContainer);
		}

		public void FocusDashboard()
		{
			EmbeddedViewManager.FocusDashboard();
		}

		public IBaseEmbeddedView GetEmbeddedView(Connection connection)
		{
			return EmbeddedViewManager.GetEmbeddedView(connection);
		}

		public IBaseEmbeddedView GetEmbeddedView(EmbeddedConnectionResult embeddedConnectionResult)
		{
			return EmbeddedViewManager.GetEmbeddedView(embeddedConnectionResult);
		}

		public bool HasOpenedConnections()
		{
			return EmbeddedViewManager.HasOpenedConnections;
		}

		public void OpenReportViewer(ReportDescriptor descriptor, ReportResult reportResult, IImage image)
		{
			// Opens the report viewer as a new embedded view with no connection, in normal open
			// mode, and shows the given image for it.
			IFormConnectionContainer newchild = EmbeddedViewManager.Open(null, new EmbeddedReportViewerViewController(descriptor, reportResult), false, OpenConnectionMode.Normal, false, image, true, null);
		}

		public void ReloadSessionTools()
		{
			// Session tools are reloaded only when the embedded dashboard exists.
			if (EmbeddedViewManager.FreEmbeddedDashboard != null)
				EmbeddedViewManager.FreEmbeddedDashboard.LoadSessionTools();
		}

		public void Tick()
		{
			EmbeddedViewManager.Tick();
		}
	}
}
