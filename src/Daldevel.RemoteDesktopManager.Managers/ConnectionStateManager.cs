using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionStateManager
	{
		public static ConnectionStateInformation[] ConnectionStateInformations { get; private set; }

		/// <summary>An advanced data source, online, keeps the states.</summary>
		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && dataSource.IsAdvancedDataSource && !dataSource.IsOffline;
			}
		}

		private static Guid? CurrentUserID
		{
			get { return Kernel.SecurityService.UserInfoID; }
		}

		private static ConnectionStateInformation[] StatesOf(Connection connection)
		{
			if (connection == null || ConnectionStateInformations == null)
				return new ConnectionStateInformation[0];

			return ConnectionStateInformations.Where(s => s.ConnectionID == connection.ID).ToArray();
		}

		private static bool IsCheckedOut(ConnectionStateInformation state)
		{
			return state.State == ConnectionStateType.CheckOut || state.State == ConnectionStateType.CheckedOut;
		}

		public static bool ClearCurrentUserLockEdit(ConnectionStateInformationDetail lockEdit)
		{
			if (lockEdit == null || !IsSupported || lockEdit.UserID != CurrentUserID)
				return false;

			return ConnectionManager.DataSource.State.ReleaseLockEdit(lockEdit.ConnectionID);
		}

		public static bool HasCheckedOutEntriesByUser(Guid? userID)
		{
			if (!IsSupported || userID == null)
				return false;

			RefreshConnectionStates();
			return ConnectionStateInformations.Any(s => IsCheckedOut(s) && s.UserID == userID);
		}

		public static bool IsAutomaticCheckOut(Connection connection)
		{
			return IsSupported && connection != null && connection.Security.CheckOutMode == CheckOutMode.Automatic;
		}

		public static bool IsCheckOutCommentRequired(Connection connection)
		{
			return connection != null && connection.Security.CheckOutCommentMode == CheckOutCommentMode.Required;
		}

		public static bool IsCheckOutFromCurrentUser(Connection connection)
		{
			var userID = CurrentUserID;
			return userID != null && StatesOf(connection).Any(s => IsCheckedOut(s) && s.UserID == userID);
		}

		/// <summary>The entry must be checked out before it is opened.</summary>
		public static bool IsCheckOutRequired(Connection connection)
		{
			if (!IsSupported || connection == null || connection.Security.CheckOutMode == CheckOutMode.Dynamic)
				return false;

			return !IsCheckOutFromCurrentUser(connection);
		}

		public static bool IsConnetionTypeAllowedForCheckOut(Connection connection)
		{
			return connection != null && !IsNotSupportedCheckOut(connection);
		}

		/// <summary>Folders are not checked out; their entries are.</summary>
		public static bool IsNotSupportedCheckOut(Connection connection)
		{
			return connection == null || connection.ConnectionType == ConnectionType.Group;
		}

		public static bool LockEdit(Connection connection)
		{
			if (!IsSupported || connection == null)
				return false;

			var locked = ConnectionManager.DataSource.State.LockEdit(connection);
			RefreshConnectionStates();
			return locked;
		}

		public static void RefreshConnectionStates()
		{
			if (!IsSupported)
			{
				ConnectionStateInformations = new ConnectionStateInformation[0];
				return;
			}

			try
			{
				ConnectionStateInformations = ConnectionManager.DataSource.State.GetAllConnectionStates() ?? new ConnectionStateInformation[0];
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
				if (ConnectionStateInformations == null)
					ConnectionStateInformations = new ConnectionStateInformation[0];
			}
		}

		// Repeated by the tick manager at the interval the options give.
		public static void TickAutoRefresh()
		{
			if (ConnectionManager.IsReady && IsSupported)
				RefreshConnectionStates();
		}
	}
}
