using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DomainManager
	{
		public static bool ContainsDomain(string username)
		{
			string userName, domain;
			return SplitDomainAndUserName(username, out userName, out domain);
		}

		/// <summary>Adds the domain to a user name that has none ("DOMAIN\user").</summary>
		public static string EnsureDomain(string userName, string domain)
		{
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(domain) || ContainsDomain(userName))
			{
				return userName;
			}

			return domain + "\\" + userName;
		}

		public static string GetDomain(string userName)
		{
			string splitUserName, splitDomain;
			return SplitDomainAndUserName(userName, out splitUserName, out splitDomain) ? splitDomain : string.Empty;
		}

		/// <summary>The user name as one string: "DOMAIN\user", or the user name alone when there is no domain or it already holds one.</summary>
		public static string GetUserFullName(string domain, string username)
		{
			if (string.IsNullOrEmpty(username))
			{
				return username;
			}

			return EnsureDomain(username, domain);
		}

		/// <summary>Splits "DOMAIN\user" or "user@domain"; false (and the name unchanged) when there is no domain.</summary>
		public static bool SplitDomainAndUserName(string userName, out string splitUserName, out string splitDomain)
		{
			splitUserName = userName;
			splitDomain = string.Empty;

			if (string.IsNullOrEmpty(userName))
			{
				return false;
			}

			int index = userName.IndexOf('\\');
			if (index > 0)
			{
				splitDomain = userName.Substring(0, index);
				splitUserName = userName.Substring(index + 1);
				return true;
			}

			index = userName.LastIndexOf('@');
			if (index > 0 && index < userName.Length - 1)
			{
				splitUserName = userName.Substring(0, index);
				splitDomain = userName.Substring(index + 1);
				return true;
			}

			return false;
		}

		public static string TrimDomain(string userName)
		{
			string splitUserName, splitDomain;
			SplitDomainAndUserName(userName, out splitUserName, out splitDomain);
			return splitUserName;
		}
	}
}
