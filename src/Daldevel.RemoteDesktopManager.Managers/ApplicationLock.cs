using System;
using System.IO;
using System.Security.Cryptography;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ApplicationLock
	{
		/// <summary>
		/// The value saved as the logon when the lock uses the computer's password instead of one of the program.
		/// </summary>
		public const string IntegratedValue = "Daldevel_RDM_Lock";

		private const int HashSize = 32;
		private const int SaltSize = 16;

		private static LockSettings _settings;

		public class LockSettings
		{
			public string ApplicationLogon { get; set; } = string.Empty;

			public string GoogleAuthenticatorKey { get; set; } = string.Empty;

			public bool ProtectWithFingerprint { get; set; }

			public string Yubikey { get; set; } = string.Empty;
		}

		#region Properties

		/// <summary>
		/// The saved logon: "iterations:salt:hash" (Base64), empty when there is no password.
		/// </summary>
		public static string ApplicationLogon
		{
			get { return Settings.ApplicationLogon ?? string.Empty; }
		}

		public static bool CanLockApplication
		{
			get { return CanLockWithApplicationPassword || CanLockWithYubikey || CanLockWithGoogleAuthenticator || ProtectWithFingerprint; }
		}

		public static bool CanLockWithApplicationPassword
		{
			get { return !string.IsNullOrEmpty(ApplicationLogon); }
		}

		public static bool CanLockWithGoogleAuthenticator
		{
			get { return !string.IsNullOrEmpty(GoogleAuthenticatorKey); }
		}

		/// <summary>
		/// True when the lock asks for the computer's password (the logon holds the integrated value).
		/// </summary>
		public static bool CanLockWithWindowsPassword
		{
			get { return CanLockWithApplicationPassword && VerifyLogon(Environment.UserName, IntegratedValue); }
		}

		public static bool CanLockWithYubikey
		{
			get { return !string.IsNullOrEmpty(Yubikey); }
		}

		/// <summary>
		/// True when unlocking is the program's business (a password, a key or Touch ID), not the data source's, or when
		/// the data source left it to the program.
		/// </summary>
		public static bool DelegateUnlockToApplication
		{
			get { return CanLockApplication || OptionManager.Options.ApplicationPasswordEncrypt || Functions.DelegateUnlockToApplication; }
		}

		public static string GoogleAuthenticatorKey
		{
			get { return Settings.GoogleAuthenticatorKey ?? string.Empty; }
			set
			{
				Settings.GoogleAuthenticatorKey = value ?? string.Empty;
				Save();
			}
		}

		public static bool IsLocked { get; set; }

		public static bool ProtectWithFingerprint
		{
			get { return Settings.ProtectWithFingerprint; }
			set
			{
				Settings.ProtectWithFingerprint = value;
				Save();
			}
		}

		/// <summary>
		/// The version stamp of the first data source, read when unlocking.
		/// </summary>
		public static string VersionStamp { get; set; }

		public static string Yubikey
		{
			get { return Settings.Yubikey ?? string.Empty; }
			set
			{
				Settings.Yubikey = value ?? string.Empty;
				Save();
			}
		}

		private static string FileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "Lock.xml"); }
		}

		private static LockSettings Settings
		{
			get
			{
				if (_settings == null)
				{
					_settings = File.Exists(FileName) ? SerializationManager.LoadObjectFromFile<LockSettings>(FileName, false) : null;
					_settings = _settings ?? new LockSettings();
				}

				return _settings;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Encrypting the local data with the application password needs one: without it, the choice is turned off.
		/// </summary>
		public static void CheckApplicationPasswordPolicy()
		{
			if (OptionManager.Options.ApplicationPasswordEncrypt && (!CanLockWithApplicationPassword || CanLockWithWindowsPassword))
			{
				OptionManager.Options.ApplicationPasswordEncrypt = false;
				OptionManager.SaveOptions(false);
			}
		}

		public static void ClearApplicationLogon()
		{
			Settings.ApplicationLogon = string.Empty;
			Save();
		}

		/// <summary>
		/// Locks the program when a lock is set up: its main window goes until it is unlocked; hides it too when asked.
		/// </summary>
		public static void Lock(bool minimize)
		{
			if (!CanLockApplication)
				return;

			IsLocked = true;
			Kernel.UIService?.LockUI();

			if (minimize)
			{
				NSApplication.SharedApplication.Hide(null);
			}
		}

		public static void SaveApplicationLogon(string password, int nIterations)
		{
			if (nIterations < 1)
			{
				nIterations = 1000;
			}

			var salt = new byte[SaltSize];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}

			var hash = Hash(Environment.UserName, password, salt, nIterations);
			Settings.ApplicationLogon = string.Format("{0}:{1}:{2}", nIterations, Convert.ToBase64String(salt), Convert.ToBase64String(hash));
			Save();
		}

		/// <summary>
		/// Saves the logon again with a new salt (after the computer's password was accepted).
		/// </summary>
		public static void UpgradeApplicationLogon(string password)
		{
			int iterations;
			byte[] salt;
			byte[] hash;
			SaveApplicationLogon(password, ParseLogon(out iterations, out salt, out hash) ? iterations : 1000);
		}

		public static bool ValidateApplicationPassword(string userName, string password)
		{
			return VerifyLogon(userName, password ?? string.Empty);
		}

		/// <summary>
		/// True when the saved logon is an application password (checked with ValidateApplicationPassword); false when it
		/// stands for the computer's password (checked with ValidateWindowsPassword).
		/// </summary>
		public static bool ValidatePassword(string versionStamp)
		{
			return CanLockWithApplicationPassword && !CanLockWithWindowsPassword;
		}

		/// <summary>
		/// Checks the password of the computer's account. Only the host's directory service can check it, and the host is
		/// not here: the password is refused.
		/// </summary>
		public static bool ValidateWindowsPassword(string password)
		{
			return false;
		}

		private static byte[] Hash(string userName, string password, byte[] salt, int iterations)
		{
			using (var pbkdf2 = new Rfc2898DeriveBytes((userName ?? string.Empty) + ":" + (password ?? string.Empty), salt, iterations))
			{
				return pbkdf2.GetBytes(HashSize);
			}
		}

		private static bool ParseLogon(out int iterations, out byte[] salt, out byte[] hash)
		{
			iterations = 0;
			salt = null;
			hash = null;

			var parts = ApplicationLogon.Split(':');
			if (parts.Length != 3 || !int.TryParse(parts[0], out iterations))
				return false;

			try
			{
				salt = Convert.FromBase64String(parts[1]);
				hash = Convert.FromBase64String(parts[2]);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
		}

		private static void Save()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FileName));
				SerializationManager.SaveObjectToFile(FileName, Settings);
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}
		}

		private static bool VerifyLogon(string userName, string password)
		{
			int iterations;
			byte[] salt;
			byte[] hash;

			if (!ParseLogon(out iterations, out salt, out hash))
				return false;

			var computed = Hash(userName, password, salt, iterations);
			if (computed.Length != hash.Length)
				return false;

			int difference = 0;
			for (int i = 0; i < hash.Length; i++)
			{
				difference |= computed[i] ^ hash[i];
			}

			return difference == 0;
		}

		#endregion
	}
}
