/*
 * Exposes error handling as an IErrorService instance by forwarding each call to the static
 * ErrorManager, so code that depends on the interface reaches the same logic.
 */
#nullable enable

using System;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Business;
using System.Security.Authentication;
using System.Reflection;
using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Managers;
using System.Data.SQLite;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ErrorService : IErrorService
    {

        public ErrorService()
        {
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }


        public bool HandleError(Exception exception)
        {
            return ErrorManager.HandleError(exception);
        }
        
        /// <summary>
        /// The constraint limits T to exception types, and params lets callers pass any number of
        /// messages, including none. The exception and the messages go to ErrorManager unchanged.
        /// </summary>
        public bool IsException<T>(Exception exception, params String[] messages) where T : System.Exception
        {
            return ErrorManager.IsException<T>(exception, messages);
        }
    }
}
