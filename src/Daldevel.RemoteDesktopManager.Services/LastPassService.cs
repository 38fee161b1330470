/*
 * Wraps the static LastPassManager behind the ILastPassService interface, passing every call and
 * property through to the manager without adding logic or state.
 */
using System.Collections.Generic;
using LastPassManagement;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class LastPassService : ILastPassService
	{
		public LastPassService()
		{
		}

		public bool IsInitialized
		{
			get { return LastPassManager.IsInitialized; }
		}

		public string ServiceName
		{
			get { return "LastPassService"; }
		}

		public IEnumerable<Account> AccountList()
		{
			return LastPassManager.AccountList();
		}

		/// <summary>
		/// Initialization always uses CredentialResolveMode.Ask, so callers cannot choose a
		/// different resolve mode through this service.
		/// </summary>
		public void Init(CredentialsConnection credentialsConnection)
		{
			LastPassManager.Init(credentialsConnection, CredentialResolveMode.Ask);
		}

		public Account SelectLastPassEntry(CredentialsConnection credentialConnection)
		{
			return LastPassManager.SelectLastPassEntry(credentialConnection);
		}

		/// <summary>
		/// Returns the manager's result unchanged; account is filled by the manager's own out
		/// parameter.
		/// </summary>
		public bool TryGetItem(string accountId, out Account account)
		{
			return LastPassManager.TryGetItem(accountId, out account);
		}
	}
}
