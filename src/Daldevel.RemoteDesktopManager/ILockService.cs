using System;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public interface ILockService : IService
	{
		bool CanLockApplication { get; }
		bool CanLockWithApplicationPassword { get; }
		bool CanLockWithGoogleAuthenticator { get; }
		bool CanLockWithWindowsPassword { get; }
		bool CanLockWithYubikey { get; }
		string GoogleAuthenticatorKey { get; set; }
		string IntegratedValue { get; }
		bool IsLocked { get; }
		bool ProtectWithFingerprint { get; set; }
		string Yubikey { get; set; }
		void ClearApplicationLogon();
		bool EnsureApplicationUnlocked(string password);
		void EnsureLockedIfNeeded();
		void Lock(bool minimize);
		void SaveApplicationLogon(string password, int nIterations = 1000);
	}
}
