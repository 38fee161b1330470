using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>The user cancelled the opening of a data source (a login or a prompt); not an error to report.</summary>
	[Serializable]
	public class UserCancelConnectionException : Exception
	{
		public UserCancelConnectionException() : base("The connection to the data source was cancelled by the user.")
		{
		}

		public UserCancelConnectionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>The data source cannot be reached and the user may go on offline.</summary>
	[Serializable]
	public class TryGoOfflineException : UserCancelConnectionException
	{
		public TryGoOfflineException() : base("The data source is unreachable.", null)
		{
		}

		public TryGoOfflineException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>The computer has no Internet connection, which the data source needs.</summary>
	[Serializable]
	public class NoInternetException : Exception
	{
		public NoInternetException() : base("The Internet is not available.")
		{
		}
	}

	/// <summary>An action (a login) failed in a way that the caller handles by asking again.</summary>
	[Serializable]
	public class ActionFailedRetryException : Exception
	{
		public ActionFailedRetryException() : base("The action failed; it may be retried.")
		{
		}
	}

	/// <summary>The document of a data source could not be read as entries.</summary>
	[Serializable]
	public class XmlDeserializationException : Exception
	{
		public XmlDeserializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>The server refused the login.</summary>
	[Serializable]
	public class RDMSLoginException : Exception
	{
		public RDMSLoginException(string message) : base(message)
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business.Exceptions
{
	/// <summary>A root entry that breaks the rule of one root per vault.</summary>
	[Serializable]
	public class RootException : Exception
	{
		public RootException(string message) : base(message)
		{
		}
	}
}
