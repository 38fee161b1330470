/*
 * Exposes domain and user-name helpers under the service name "DomainService". Each member keeps
 * no state of its own; it passes its arguments straight to the same-named member of DomainManager
 * and returns that result unchanged.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class DomainService : IDomainService
	{
		public DomainService()
		{
		}

		public string ServiceName
		{
			get { return "DomainService"; }
		}

		public bool ContainsDomain(string username)
		{
			return DomainManager.ContainsDomain(username);
		}

		public string EnsureDomain(string userName, string domain)
		{
			return DomainManager.EnsureDomain(userName, domain);
		}

		public string GetDomain(string userName)
		{
			return DomainManager.GetDomain(userName);
		}

		public string GetUserFullName(string domain, string username)
		{
			return DomainManager.GetUserFullName(domain, username);
		}

		/// <summary>
		/// This wrapper assigns neither out value itself, so their contents on a false return
		/// depend wholly on DomainManager.
		/// </summary>
		public bool SplitDomainAndUserName(string userName, out string splitUserName, out string splitDomain)
		{
			return DomainManager.SplitDomainAndUserName(userName, out splitUserName, out splitDomain);
		}

		public string TrimDomain(string userName)
		{
			return DomainManager.TrimDomain(userName);
		}
	}
}
