using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>The data source refused the user's credentials or rights; the message says why.</summary>
	[Serializable]
	public class UserSecurityConnectionException : Exception
	{
		public UserSecurityConnectionException(string message) : base(message)
		{
		}
	}

	/// <summary>The account that signed in (Azure AD) is not the one the data source asked for.</summary>
	[Serializable]
	public class AdalUserMismatchConnectionException : Exception
	{
		public AdalUserMismatchConnectionException(string requestedUser, string returnedUser)
			: base(string.Format("The user {0} was asked for, {1} signed in.", requestedUser, returnedUser))
		{
			RequestedUser = requestedUser;
			ReturnedUser = returnedUser;
		}

		public string RequestedUser { get; private set; }

		public string ReturnedUser { get; private set; }
	}

	/// <summary>The server ended the session (its schema changed, or the user was disconnected).</summary>
	[Serializable]
	public class DisconnectConnectionException : Exception
	{
		public DisconnectConnectionException(string message) : base(message)
		{
		}

		public DisconnectConnectionException(string message, object value) : base(message)
		{
			Value = value;
		}

		/// <summary>What the connection was lost from (the data source), when known.</summary>
		public object Value { get; private set; }
	}

	/// <summary>The data source is to be used offline; without a prompt when DisablePrompt is set.</summary>
	[Serializable]
	public class GoOfflineException : Exception
	{
		public GoOfflineException(string message, bool disablePrompt) : base(message)
		{
			DisablePrompt = disablePrompt;
		}

		public bool DisablePrompt { get; private set; }
	}
}
