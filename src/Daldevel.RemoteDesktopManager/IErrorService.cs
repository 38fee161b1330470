using System;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using MySql.Data.MySqlClient;

namespace Daldevel.RemoteDesktopManager
{
	public interface IErrorService : IService
	{
	}
}
