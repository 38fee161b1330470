using System;
using System.IO;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Writes the document of the entry to <paramref name="path"/>: its embedded data, else the file it points at.
		/// </summary>
		private static ExportDocumentResult ExportDocument(Connection connection, string path)
		{
			if (connection == null || connection.Document == null || string.IsNullOrEmpty(path))
			{
				return ExportDocumentResult.Cancel;
			}

			if (!connection.Document.AllowExport)
			{
				return ExportDocumentResult.Cancel;
			}

			try
			{
				var data = connection.Document.Data;
				if (data != null && data.Length > 0)
				{
					File.WriteAllBytes(path, data);
					return ExportDocumentResult.NoError;
				}

				var source = DocumentTypeService.PrepareDocument(connection);
				if (string.IsNullOrEmpty(source) || !File.Exists(source))
				{
					return ExportDocumentResult.Error;
				}

				if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(path), StringComparison.Ordinal))
				{
					File.Copy(source, path, true);
				}

				return ExportDocumentResult.NoError;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				return ExportDocumentResult.Error;
			}
		}

		/// <summary>
		/// An entry set to log on with the user's personal credentials (the default credentials) opens with them: the
		/// entry's log names the user it logs on as, once, when the session is about to open.
		/// </summary>
		private static void SetConnectionDefaultCredentialUsed(Connection connection)
		{
			if (connection == null || connection.CredentialConnectionID != ConnectionModel.PersonalCredentialID)
			{
				return;
			}

			if (OpenedConnectionManager.IsOpened(connection))
			{
				return;
			}

			var credentials = TemplateManager.ResolveMyDefaultCredentials();
			if (credentials == null || !credentials.IsConfigured)
			{
				return;
			}

			var user = string.IsNullOrEmpty(credentials.Domain) ? credentials.UserName : credentials.Domain + "\\" + credentials.UserName;
			LogManager.LogConnectionInformation(connection, "Default credentials used: " + user);
		}

		/// <summary>
		/// After an open shown in the main window, the tab of the entry becomes the one shown; an open in a window of its
		/// own leaves the main window as it is.
		/// </summary>
		private static void ProcessApplyViewStateMode(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (connection == null)
			{
				return;
			}

			switch (openConnectionMode)
			{
				case OpenConnectionMode.Nothing:
				case OpenConnectionMode.NewWindow:
				case OpenConnectionMode.InNewWindow:
				case OpenConnectionMode.MultiExternalWindow:
				case OpenConnectionMode.Popup:
				case OpenConnectionMode.PopUpView:
					return;
			}

			EmbeddedViewManager.FocusEmbeddedView(view => view != null && view.EmbeddedContainer != null && view.EmbeddedContainer.Connection != null && view.EmbeddedContainer.Connection.ID == connection.ID);
		}

		/// <summary>
		/// A session shown outside the main window (an external client window) is not reconnected in place: it is closed
		/// and opened again, so that its new window comes to the front with the focus.
		/// </summary>
		private static bool CanFocusWhenReconnectMstc(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			return connection.DisplayMode == ConnectionDisplayMode.External;
		}
	}
}
