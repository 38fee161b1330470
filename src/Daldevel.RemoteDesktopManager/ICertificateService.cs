using System;
using System.Security.Cryptography.X509Certificates;
using Client;
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public interface ICertificateService : IService
	{
	}
}
