/*
 * Gathers diagnostic facts about the operating system, user rights, data source, options and
 * stored entries, and shows them in a window or sends them as a support report. LoadData copies
 * the current facts into properties. GetSupportInfo then builds a text report, reading most values
 * live but taking OSInfo and WorkspaceSize from those properties, so LoadData must run first for
 * those two lines to be filled. UpdateDBInfo adds entry counts and sizes to the report, and the
 * Send action posts it. ReleaseDesignerOutlets disposes the two outlets.
 */
using AppKit;
using Client;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Daldevel.RemoteDesktopManager {
	public partial class DiagnosticWindowController : BaseWindowController {
		#region Static fields

		/// <summary>
		/// Created once when the type is first used and shared by every window instance, so each
		/// window reuses the same font object.
		/// </summary>
		static readonly NSFont _tvDataSourceInfosFont = FontHelper.GetFont ("Roboto-Regular", 13);

		#endregion

		#region Outlets

		[Outlet]
		HeaderView hvHeaderView { get; set; }

		[Outlet]
		NSTextView tvDataSourceInfos { get; set; }

		#endregion

		#region Constructors

		public DiagnosticWindowController (IntPtr handle) : base (handle) { }

		[Export ("initWithCoder:")]
		public DiagnosticWindowController (NSCoder coder) : base (coder) { }

		public DiagnosticWindowController () : base ("DiagnosticWindow") { }

		#endregion

		#region Override Methods

		/// <summary>
		/// The outlets are connected by this point, so the header and the text view can be set up
		/// here.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			hvHeaderView.Image = ImageResources.RibbonDiagnosticLarge;
			hvHeaderView.Title = UIResources.FrmDiagnostic_WizardTitle;
			tvDataSourceInfos.Font = _tvDataSourceInfosFont;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Each value is read once per call; later changes to the options or services are not
		/// reflected until LoadData runs again.
		/// </summary>
		public void LoadData ()
		{
			OSInfo = Kernel.SystemService.OSInfo;
			IsSupportedOS = Kernel.SystemService.IsSupportedOS;
			IsAdministrator = Kernel.SecurityService.IsAdministrator;

			// Data source security is only queried while online. If it throws, the error is logged
			// silently and the two administrator flags keep their previous values.
			if (!Kernel.OfflineService.IsOffline) {
				try {
					// The null-conditional with "?? false" gives false when there is no data
					// source or it is not an advanced one, so Security is only read on an advanced
					// data source.
					IsSystemAdministrator = (Kernel.ConnectionService.DataSource?.IsAdvancedDataSource ?? false) ?
						Kernel.ConnectionService.DataSource.Security.IsSystemAdministrator : false;
					IsDatabaseAdministrator = (Kernel.ConnectionService.DataSource?.IsAdvancedDataSource ?? false) ?
						Kernel.ConnectionService.DataSource.Security.IsDatabaseAdministrator : false;
				} catch (Exception ex) {
					Kernel.LogService.LogSilentError (ex);
				}
			}

			ApplicationCommunicatorIsRunning = RemoteDesktopManagerProxy.IsStarted;

			var embededView = EmbeddedViewManager.CurrentEmbeddedForm;

			// With no embedded view the size is an empty string; otherwise it is width and height,
			// for example "800 x 600".
			if (embededView == null) {
				WorkspaceSize = string.Empty;
			} else {
				WorkspaceSize = $"{embededView.View.Frame.Width} x {embededView.View.Frame.Height}";
			}

			SupportsAutomaticGraphicsSwitching = OptionManager.Options.SupportsAutomaticGraphicsSwitching;
			IsInternetConnected = Kernel.ApplicationService.IsInternetConnected;
			AllowMultipleInstances = OptionManager.Options.AllowMultiInstance;
			DebugLevel = OptionManager.Options.DebugLevel.ToString ();
			RunningSince = Kernel.ApplicationService.RunningSinceText;
			SandboxingEnabled = OptionManager.Options.RDPApplicationIntegrationMode == ApplicationIntegrationMode.Sandboxing;
			RDPRenderingEngine = OptionManager.Options.RDPRenderingEngine.ToString ();
			ARDRenderingEngine = OptionManager.Options.ARDRenderingEngine.ToString ();
			VNCRenderingEngine = OptionManager.Options.VNCRenderingEngine.ToString ();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Counts only the connections whose HasImage is true; an empty connection list gives 0.
		/// </summary>
		static int GetConnectionsWithImage ()
		{
			int count = 0;
			foreach (Connection con in ConnectionManager.Connections) {
				if (con.HasImage)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Measures the data source settings by serializing them to a byte array and taking its
		/// length.
		/// </summary>
		static long GetDataSourceSize ()
		{
			return SerializationManager.SaveObjectToBytes (Kernel.DataSourceService.DataSourceSettings).Length;
		}

		/// <summary>
		/// Measures the export by writing every connection to a temporary file, reading its size
		/// and deleting the file again.
		/// </summary>
		static long GetExportSize ()
		{
			string exportedFile = FileManager.TempDirectory + "DiagnosticExportSize.rdm";
			Kernel.ImportExportService.ExportToRDMFile (exportedFile, ConnectionManager.Connections);
			long fileSize = FileUtils.GetFileSize (exportedFile);
			File.Delete (exportedFile);
			return fileSize;
		}

		/// <summary>
		/// Because of the else-if, each connection is counted at most once: either for a non-empty
		/// description, or for a secure note of simple type whose note text is non-empty.
		/// </summary>
		static int GetNoteContact ()
		{
			int count = 0;
			foreach (Connection con in ConnectionManager.Connections) {
				if (!String.IsNullOrEmpty (con.DescriptionRtf)) {
					count++;
				} else if (con.ConnectionType == ConnectionType.SecureNote) {
					if (con.DataEntry.HasType (DataEntryConnectionType.SecureNote)) {
						if (con.DataEntry.SecureNoteType == SecureNoteType.Simple) {
							if (!String.IsNullOrEmpty (con.DataEntry.SecureNoteRtf))
								count++;
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// A null override string counts as 0 bytes; otherwise its size is the length of its
		/// serialized form.
		/// </summary>
		static long GetUserOverridesSize ()
		{
            string userData = Kernel.ConnectionOverrideService.ConnectionUserOverridesSaverString;

            if (userData == null)
            {
                return 0;
            }
            else
            {
                return SerializationManager.SaveObjectToBytes (userData).Length;
            }
		}

		/// <summary>
		/// Builds the data source part of the report and stores it in DataSourceInfo rather than
		/// returning it.
		/// </summary>
		void UpdateDBInfo ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.AppendLine ("\n" + UIResources.DatabaseType + ConnectionManager.DataSource.TypeName);
			sb.AppendLine ("\n" + UIResources.ExportDBSize + StringUtils.FormatByteToString (GetExportSize (), false));
			sb.AppendLine ("\n" + UIResources.EntriesSize + StringUtils.FormatByteToString (GetDataSourceSize (), false));
			sb.AppendLine ("\n" + UIResources.SessionUserOverridesSize + StringUtils.FormatByteToString (GetUserOverridesSize (), false));
			// The text is "True" or "False"; when offline is allowed, the current offline mode is
			// appended after " : ".
			string offlineMode = Kernel.OfflineService.AllowOffline (OfflineMode.ReadOnly).ToString ();
			if (Kernel.OfflineService.AllowOffline (OfflineMode.ReadOnly)) {
				offlineMode += " : " + Kernel.OfflineService.OfflineMode.ToString ();
			}
			sb.AppendLine ("\n" + UIResources.AllowOffline + offlineMode);
			sb.AppendLine (string.Empty);
			// Writes the connection array length and the item count on one line, separated by a
			// tab.
			sb.AppendFormat ("{0}\t{1}{2}", ConnectionManager.Connections.Length, ConnectionManager.ItemCount, Environment.NewLine);
			sb.AppendLine (UIResources.StatisticsSessions + ConnectionManager.SessionCount);
			sb.AppendLine (UIResources.StatisticsDocuments + ConnectionManager.DataEntryCount);
			sb.AppendLine (UIResources.StatisticsCredentials + ConnectionManager.CredentialCount);
			sb.AppendLine (UIResources.StatisticsVaults + ConnectionManager.SubConnectionCount);
			sb.AppendLine (UIResources.StatisticsVaults + ConnectionManager.DocumentCount);
			sb.AppendLine (UIResources.StatisticsVaults + ConnectionManager.ContactCount);

			// For example, 5 sessions, 3 data entries, 2 credentials, 1 sub-connection, 4
			// documents and 0 contacts give sum2 = 15.
			int sum2 = ConnectionManager.SessionCount + ConnectionManager.DataEntryCount + ConnectionManager.CredentialCount + ConnectionManager.SubConnectionCount + ConnectionManager.DocumentCount + ConnectionManager.ContactCount;
			sb.AppendLine (UIResources.StatisticsSum + sum2);
			sb.AppendLine (string.Empty);
			sb.AppendLine (UIResources.StatisticsEntriesScripts + ConnectionManager.SessionScriptToolCount);
			sb.AppendLine (UIResources.StatisticsEntriesFolders + ConnectionManager.GroupCount);
			// Adds scripts and folders to sum2 and subtracts sub-connections; with the counts
			// above plus 2 scripts and 3 folders this gives 15 + 2 + 3 - 1 = 19.
			sb.AppendLine (UIResources.StatisticsSum + (sum2 + ConnectionManager.SessionScriptToolCount + ConnectionManager.GroupCount - ConnectionManager.SubConnectionCount));
			sb.AppendLine (string.Empty);
			sb.AppendLine (UIResources.StatisticsWithImage + GetConnectionsWithImage ());
			sb.AppendLine (UIResources.StatisticsWithNoteContact + GetNoteContact ());
			sb.AppendLine (string.Empty);
			DataSourceInfo = sb.ToString ();
		}

		/// <summary>
		/// The UI culture is set to invariant while the report is built and restored in the finally
		/// block, even when building the report throws.
		/// </summary>
		string GetSupportInfo ()
		{
			CultureInfo oldCi = System.Threading.Thread.CurrentThread.CurrentUICulture;
			try {
				System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
				StringBuilder sb = new StringBuilder ();
				// OSInfo and WorkspaceSize come from the properties set by LoadData; the other
				// lines read the services and options directly.
				sb.AppendLine (string.Format ("{0}: {1}", OSInfo, YesNoFormat (IsSupportedOS)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblIsAdministrator, YesNoFormat (Kernel.SecurityService.IsAdministrator)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblIsSystemAdministrator, YesNoFormat (ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource ? ConnectionManager.DataSource.Security.IsSystemAdministrator : false)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblIsDatabaseAdministrator, YesNoFormat (ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource ? ConnectionManager.DataSource.Security.IsDatabaseAdministrator : false)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblApplicationCommunicatorRunning, YesNoFormat (RemoteDesktopManagerProxy.IsStarted)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblWorkspaceSize, WorkspaceSize));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblSupportsAutomaticGraphicsSwitching, YesNoFormat (OptionManager.Options.SupportsAutomaticGraphicsSwitching)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblIsInternetConnected, YesNoFormat (Kernel.ApplicationService.IsInternetConnected)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblAllowMultiInstance, YesNoFormat (OptionManager.Options.AllowMultiInstance)));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblDebugLevel, OptionManager.Options.DebugLevel));
				sb.AppendLine (string.Format ("{0}: {1}", UIResources.lblRunningSince, Kernel.ApplicationService.RunningSinceText));
				sb.AppendLine (string.Format ("{0} {1}: {2}", UIResources.lblRDP, UIResources.lblSandboxingEnabled, YesNoFormat (OptionManager.Options.RDPApplicationIntegrationMode == ApplicationIntegrationMode.Sandboxing)));
				sb.AppendLine (string.Format ("{0} {1}: {2}", UIResources.lblRDP, UIResources.lblRenderingEngine, OptionManager.Options.RDPRenderingEngine.ToString ()));
				sb.AppendLine (string.Format ("{0} {1}: {2}", UIResources.gbARD, UIResources.lblRenderingEngine, OptionManager.Options.ARDRenderingEngine.ToString ()));
				sb.AppendLine (string.Format ("{0} {1}: {2}", UIResources.lblVNC, UIResources.lblRenderingEngine, OptionManager.Options.VNCRenderingEngine.ToString ()));
				// DataSourceInfo is refreshed here before it is appended, which includes writing
				// and deleting the temporary export file.
				UpdateDBInfo ();
				sb.AppendLine ();
				sb.AppendLine (DataSourceInfo);
				return sb.ToString ();
			} finally { System.Threading.Thread.CurrentThread.CurrentUICulture = oldCi; }
		}

		/// <summary>
		/// Returns fixed English words, whatever the current culture.
		/// </summary>
		string YesNoFormat (bool value)
		{
			if (value) return "Yes"; else return "No";
		}

		#endregion

		#region Actions

		[Action ("butCloseClick:")]
		void butCloseClick (NSObject sender)
		{
			Close ();
		}

		/// <summary>
		/// Opens the profiler viewer first and only then closes this window.
		/// </summary>
		[Action ("butLaunchProfilerClick:")]
		void butLaunchProfilerClick (NSObject sender)
		{
			ProfileManager.ShowViewer ();
			Close ();
		}

		/// <summary>
		/// The thank-you message is shown only when SendSupportMessage returns true.
		/// </summary>
		[Action ("butSendClick:")]
		void butSendClick (NSObject sender)
		{
			if (RDMOManager.SendSupportMessage ("Diagnostic Report", GetSupportInfo (), true))
				Kernel.UIService.ShowMessage (MsgResources.YourDiagnosticReportWasSentToUsThankYou);
		}

		#endregion

		/// <summary>
		/// Each outlet is disposed and then set to null, so a second call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}

			if (tvDataSourceInfos != null) {
				tvDataSourceInfos.Dispose ();
				tvDataSourceInfos = null;
			}
		}
	}
}
