/*
 * Exposes keyword lookup as an IKeywordsService instance, and both overloads pass their arguments
 * straight to the static KeywordsManager.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class KeywordsService : IKeywordsService
	{
		public KeywordsService()
		{
		}

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

		public Keyword[] GetKeywords(string currentKeywords)
		{
			return KeywordsManager.GetKeywords(currentKeywords);
		}

		/// <summary>
		/// Unlike the one-argument overload, this one also passes the connections along and returns
		/// a SortableBindingList.
		/// </summary>
		public SortableBindingList<Keyword> GetKeywords(string currentKeywords, Connection[] connections)
		{
			return KeywordsManager.GetKeywords(currentKeywords, connections);
		}
	}
}
