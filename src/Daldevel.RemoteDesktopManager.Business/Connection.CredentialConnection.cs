using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		/// <summary>
		/// The loaded entry that this one takes its credentials from (the one its CredentialConnectionID names); the
		/// entry itself when it names none, or none that is loaded.
		/// </summary>
		public Connection GetCredentialConnection()
		{
			var id = CredentialConnectionID;
			if (string.IsNullOrEmpty(id) || string.Equals(id, ID.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				return this;
			}

			return ConnectionManager.FindConnection(id) ?? this;
		}
	}
}
