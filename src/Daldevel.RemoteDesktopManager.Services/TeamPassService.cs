/*
 * Fetches one TeamPass item's credentials and returns them as a one-row array, with the login in
 * column 0 and the password in column 1.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TeamPassService : ITeamPassService
    {
        public TeamPassService()
        {
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public string[,] GetItem(string host, string apikey, string id)
        {
            // Uri and ApiKey are set on the static helper before each request, so they stay set
            // for any later use of it.
            TeamPassManagement.TeamPassHelper.Uri = host;
            TeamPassManagement.TeamPassHelper.ApiKey = apikey;
            // Result blocks the calling thread until the lookup finishes, and only the first
            // returned entry is read.
            var result = Task.Run(() => TeamPassManagement.TeamPassHelper.GetItemInformation(id)).Result;
            var res = new string[1,2];
            res[0, 0] = result[0].Login;
            res[0, 1] = result[0].Password;

            return res;
        }
    }
}
