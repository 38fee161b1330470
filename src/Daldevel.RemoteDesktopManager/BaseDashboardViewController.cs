/*
 * Abstract view controller that renders the current connection's overview as HTML in a WebView and
 * re-renders it when the view switches between dark and light appearance. A key-value observer on
 * effectiveAppearance compares the new appearance with a cached flag and starts a background
 * reload only when it changed. LoadConnectionOverview exports the connection to HTML, substitutes
 * variables on a clone and loads the result through ThreadManager, falling back to dummy.html when
 * there is no connection or the export fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using WebKit;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class BaseDashboardViewController : ConnectionModelViewController
	{
		protected readonly WebView overviewPanelView = new WebView();
	
		/// <summary>
		/// Released in Dispose, so the appearance callback stops with the controller.
		/// </summary>
		private readonly ObservingHandler observer = new ObservingHandler();

		public BaseDashboardViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public BaseDashboardViewController(NSCoder coder) : base(coder) { }
		public BaseDashboardViewController(string nibName) : base(nibName) { }

		/// <summary>
		/// Last appearance seen; the observer compares against it so repeated notifications with no
		/// real change do not reload the page.
		/// </summary>
		private bool _isDarkMode = false;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			observer.StartObserving(View, "effectiveAppearance", NSKeyValueObservingOptions.New, delegate
				{
					bool isDark = ThreadManager.InvokeAndReturn(() => View.EffectiveAppearance.IsDarkMode(), false);
					if(isDark != _isDarkMode)
					{
						_isDarkMode = isDark;
						// Passes false because _isDarkMode was just updated above; the task is not
						// awaited.
						var t = System.Threading.Tasks.Task.Run(() => LoadConnectionOverview( false));
					}
				});
		}

		protected override void Dispose(bool disposing)
		{
			observer.Dispose();
			base.Dispose(disposing);
		}

		protected void LoadConnectionOverview(bool needsThemeCheck=true)
		{
			if (needsThemeCheck) 
				ThreadManager.Invoke(()=>_isDarkMode = View.EffectiveAppearance.IsDarkMode());

			if (ConnectionModel == null || ConnectionModel.Connection == null)
			{
				ThreadManager.Invoke(() => overviewPanelView.Navigate("dummy.html"));
			   return;
			}

            var exportMode = HtmlExportMode.List;
            if (OptionManager.Options.UseClassicDashboardOverview)
            {
                exportMode = HtmlExportMode.Classic;
            }

            try
			{                
				var connections = new[] { ConnectionModel.Connection }.ToList();

				var parameter = new HtmlExportParameters();

                parameter.Mode = exportMode;
                parameter.ShowState = true;
				parameter.Appearance = _isDarkMode ?  HtmlExportAppearance.Dark : HtmlExportAppearance.Light;

				var text = HtmlExportManager.Export(connections, ConnectionModel.NameExpanded, parameter);

				var conn = ConnectionModel.Connection.Clone(false, true);
				conn.AllowPasswordVariable = false;

				// Variables are left unreplaced only when all three hold: the entry is a data
				// entry form, at least one of its types is Connection, and its secure note type is
				// TextOnly.
				if (conn.ConnectionType != ConnectionType.DataEntryForm
					|| conn.DataEntry.ConnectionTypes.All(x => x.DataEntryConnectionType != DataEntryConnectionType.Connection)
					|| conn.DataEntry.SecureNoteType != SecureNoteType.TextOnly)
				{
					text = Kernel.VariableService.ReplaceVariables(text, conn);
				}

				ThreadManager.Invoke(() => overviewPanelView.MainFrame.LoadHtmlString(text, null));
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				ThreadManager.Invoke(() => overviewPanelView.Navigate("dummy.html"));
			}
		}
	}
}
