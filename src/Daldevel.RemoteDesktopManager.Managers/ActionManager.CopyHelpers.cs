using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		#region Data entries

		private static void CopyDataEntryDomain(Connection connection)
		{
			string message;
			if (!PrepareCopy(connection, false, out message))
			{
				return;
			}

			var domain = ConnectionManager.ExtractDomain(connection, true);
			if (ClipboardManager.Copy(domain))
			{
				DataEntryConnectionTypeService.TouchCopyDomain(connection, new OpenSessionComment(message), domain);
				NotifyCopy(MsgResources.DomainWasCopiedInTheClipboard, ImageResources.RibbonCopyDomainLarge);
			}
		}

		private static void CopyDataEntryUserName(Connection connection)
		{
			string message;
			if (!PrepareCopy(connection, false, out message))
			{
				return;
			}

			var userName = ConnectionManager.ExtractUserName(connection, true);
			if (ClipboardManager.Copy(userName))
			{
				DataEntryConnectionTypeService.TouchCopyUserName(connection, new OpenSessionComment(message), userName);
				NotifyCopy(MsgResources.UserNameWasCopiedInTheClipboard, ImageResources.RibbonCopyUserNameLarge);
			}
		}

		private static void CopyDataEntryPassword(Connection connection)
		{
			string message;
			if (!PrepareCopy(connection, true, out message))
			{
				return;
			}

			if (ClipboardManager.CopySecure(ConnectionManager.ExtractPassword(connection, true)))
			{
				DataEntryConnectionTypeService.TouchCopyPassword(connection, new OpenSessionComment(message), string.Empty);
				NotifyCopy(MsgResources.PasswordWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);
			}
		}

		private static void CopyDataEntrySerial(Connection connection)
		{
			string message;
			if (!PrepareCopy(connection, true, out message))
			{
				return;
			}

			if (ClipboardManager.CopySecure(ConnectionManager.ExtractSerial(connection)))
			{
				LogManager.LogConnectionInformation(connection, string.IsNullOrEmpty(message) ? MsgResources.SerialWasCopiedInTheClipboard : MsgResources.SerialWasCopiedInTheClipboard + ": " + message);
				NotifyCopy(MsgResources.SerialWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);
			}
		}

		private static void CopyDataEntryUserNameAndPassword(Connection connection)
		{
			string message;
			if (!PrepareCopy(connection, true, out message))
			{
				return;
			}

			var userName = ConnectionManager.ExtractUserName(connection, true);
			if (ClipboardManager.CopySecure(new[] { userName, ConnectionManager.ExtractPassword(connection, true) }, true))
			{
				DataEntryConnectionTypeService.TouchCopyUserName(connection, new OpenSessionComment(message), userName);
				DataEntryConnectionTypeService.TouchCopyPassword(connection, new OpenSessionComment(message), string.Empty);
				NotifyCopy(MsgResources.UserNameAndPasswordWereCopiedInTheClipboard, ImageResources.RibbonCopyUserNamePasswordLarge);
			}
		}

		#endregion

		#region Sessions, credentials and folders (their credentials)

		private static void CopyCredentialDomain(Connection connection)
		{
			string message;
			if (PrepareCopy(connection, false, out message) && ClipboardManager.Copy(ConnectionManager.ExtractDomain(connection, true)))
			{
				NotifyCopy(MsgResources.DomainWasCopiedInTheClipboard, ImageResources.RibbonCopyDomainLarge);
			}
		}

		private static void CopyCredentialUserName(Connection connection)
		{
			string message;
			if (PrepareCopy(connection, false, out message) && ClipboardManager.Copy(ConnectionManager.ExtractUserName(connection, true)))
			{
				NotifyCopy(MsgResources.UserNameWasCopiedInTheClipboard, ImageResources.RibbonCopyUserNameLarge);
			}
		}

		private static void CopyCredentialPassword(Connection connection)
		{
			string message;
			if (PrepareCopy(connection, true, out message) && ClipboardManager.CopySecure(ConnectionManager.ExtractPassword(connection, true)))
			{
				NotifyCopy(MsgResources.PasswordWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);
			}
		}

		private static void CopyCredentialUserNameAndPassword(Connection connection)
		{
			string message;
			if (PrepareCopy(connection, true, out message)
				&& ClipboardManager.CopySecure(new[] { ConnectionManager.ExtractUserName(connection, true), ConnectionManager.ExtractPassword(connection, true) }, true))
			{
				NotifyCopy(MsgResources.UserNameAndPasswordWereCopiedInTheClipboard, ImageResources.RibbonCopyUserNamePasswordLarge);
			}
		}

		/// <summary>A folder's user name and password: the credentials the folder gives the entries in it.</summary>
		private static void CopyGroupUserNameAndPassword(Connection connection)
		{
			CopyCredentialUserNameAndPassword(connection);
		}

		#endregion

		/// <summary>
		/// The checks before a copy: the entry's status, a password kept for administrators, the comment the entry
		/// asks on use (false when the user cancels it).
		/// </summary>
		private static bool PrepareCopy(Connection connection, bool isSecret, out string message)
		{
			message = string.Empty;

			if (connection == null || !ConnectionStatusUIManager.ProcessStatus(connection, false))
			{
				return false;
			}

			if (isSecret && connection.ConnectionType == ConnectionType.DataEntry && connection.DataEntry != null
				&& connection.DataEntry.PasswordForAdministrator && !SecurityManager.IsAdministrator)
			{
				MessageService.Instance.Warning(MsgResources.ThePasswordIsOnlyAvailableForAnAdministrator);
				return false;
			}

			bool isCancelled;
			message = ConnectionManager.GetMessageOpenSession(connection, out isCancelled);
			return !isCancelled;
		}

		private static void NotifyCopy(string message, IImage image)
		{
			UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, message, image);
		}
	}
}
