using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PolicyManager
	{
		private static ApplicationPolicy policy;

		/// <summary>The policies in force, read once from the managed preferences.</summary>
		public static ApplicationPolicy Policy
		{
			get { return policy ?? (policy = ApplicationPolicy.Load(NSUserDefaults.StandardUserDefaults)); }
		}

		/// <summary>Whether the password of an RDP entry may be saved locally (allowed unless a policy forbids it).</summary>
		public static bool AllowRDPLocalPasswordPolicy
		{
			get { return Policy.AllowRDPLocalPassword; }
		}

		/// <summary>Reads the policies again (after the managed preferences changed).</summary>
		public static void Reload()
		{
			policy = null;
		}

		public sealed class ApplicationPolicy
		{
			public bool AllowRDPLocalPassword { get; set; } = true;

			public bool DisableImportInPrivateVault { get; set; }

			public bool DisableMyPersonalCredentials { get; set; }

			public bool DisableOpenWithParameters { get; set; }

			internal static ApplicationPolicy Load(NSUserDefaults defaults)
			{
				var result = new ApplicationPolicy();
				if (defaults == null)
				{
					return result;
				}

				result.AllowRDPLocalPassword = ReadBool(defaults, "AllowRDPLocalPassword", true);
				result.DisableImportInPrivateVault = ReadBool(defaults, "DisableImportInPrivateVault", false);
				result.DisableMyPersonalCredentials = ReadBool(defaults, "DisableMyPersonalCredentials", false);
				result.DisableOpenWithParameters = ReadBool(defaults, "DisableOpenWithParameters", false);
				return result;
			}

			private static bool ReadBool(NSUserDefaults defaults, string key, bool defaultValue)
			{
				return defaults.ObjectForKey(key) == null ? defaultValue : defaults.BoolForKey(key);
			}
		}
	}
}
