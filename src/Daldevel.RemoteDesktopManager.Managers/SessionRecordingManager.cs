using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SessionRecordingManager
	{
		/// <summary>This program records the sessions it opens when the options allow it.</summary>
		public static bool SupportSessionRecording
		{
			get { return OptionManager.Options.EnableSessionRecording; }
		}

		public static SessionRecordingMode ResolveSessionRecordingMode(Connection connection)
		{
			if (connection == null)
			{
				return SessionRecordingMode.None;
			}

			var mode = connection.Recording != null ? connection.Recording.Mode : SessionRecordingMode.Inherited;
			if (mode != SessionRecordingMode.Inherited)
			{
				return mode;
			}

			// The folders from the closest one up to the root entry.
			foreach (var folder in Enumerable.Reverse(GroupConnectionTypeManager.GetInheritedGroups(connection, true, false)))
			{
				if (folder.Recording != null && folder.Recording.Mode != SessionRecordingMode.Inherited)
				{
					return folder.Recording.Mode;
				}
			}

			return SessionRecordingMode.None;
		}

		/// <summary>
		/// A recording is finished: it stays in the recordings folder of the entry, and the data source's log tells
		/// which recording was made of which entry.
		/// </summary>
		public static void Save(string connectionID, string repositoryID, Guid sessionRecordingID, BaseConnectionDataSource dataSource)
		{
			if (dataSource == null || string.IsNullOrEmpty(connectionID))
			{
				return;
			}

			var connection = ConnectionManager.FindConnection(connectionID);
			var message = string.Format("Session recording {0} (vault {1}, data source {2})", sessionRecordingID, string.IsNullOrEmpty(repositoryID) ? dataSource.RepositoryID : repositoryID, dataSource.Name);

			if (connection != null)
			{
				LogManager.LogConnectionInformation(connection, message);
			}
			else
			{
				LogManager.LogInfo(message + " of entry " + connectionID);
			}
		}
	}
}
