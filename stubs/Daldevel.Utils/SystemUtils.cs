// Stands in for Daldevel.Utils.SystemUtils (the maker's facts about the running system).
using System;
using System.Security.Principal;

namespace Daldevel.Utils
{
	public static class SystemUtils
	{
		public static bool RunningInX86
		{
			get { return IntPtr.Size == 4; }
		}

		public static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		public static bool IsWindowsXPOrBetter
		{
			get { return IsWindows && Environment.OSVersion.Version >= new Version(5, 1); }
		}

		public static bool IsRunningInTerminalServices
		{
			get
			{
				string session = Environment.GetEnvironmentVariable("SESSIONNAME");
				return !string.IsNullOrEmpty(session) && session.StartsWith("RDP-", StringComparison.OrdinalIgnoreCase);
			}
		}

		public static bool IsElevatedPrivilege
		{
			get
			{
				if (IsWindows)
				{
					using (var identity = WindowsIdentity.GetCurrent())
					{
						return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
					}
				}
				return string.Equals(Environment.UserName, "root", StringComparison.Ordinal);
			}
		}

		/// <summary>The drive letter, upper case, of a name like "C:", "c:\\" or "C" ("" when there is none).</summary>
		public static string GetDriveLetter(string drive)
		{
			if (string.IsNullOrEmpty(drive))
			{
				return string.Empty;
			}

			string text = drive.Trim();
			return text.Length > 0 && char.IsLetter(text[0]) ? char.ToUpperInvariant(text[0]).ToString() : string.Empty;
		}
	}
}
