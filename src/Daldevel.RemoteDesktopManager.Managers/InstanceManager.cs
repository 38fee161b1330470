using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class InstanceManager
	{
		private static FileStream lockStream;

		public static bool OneInstance { get; set; }

		public static string InstanceName { get; set; }

		public static string LockFileName
		{
			get
			{
				var name = string.IsNullOrEmpty(InstanceName) ? "RemoteDesktopManager" : InstanceName;
				foreach (var c in Path.GetInvalidFileNameChars())
					name = name.Replace(c, '_');

				return Path.Combine(FileManager.LocalApplicationDirectory, name.Replace(' ', '_') + ".lock");
			}
		}

		// True when this process is the only instance (it then holds the lock while it runs when "keep" is set).
		public static bool CheckInstance(bool keep)
		{
			if (lockStream != null)
				return true;

			try
			{
				var stream = new FileStream(LockFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				if (keep)
				{
					lockStream = stream;
					AppDomain.CurrentDomain.ProcessExit += delegate { Release(); };
				}
				else
				{
					stream.Dispose();
				}

				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		public static void Release()
		{
			if (lockStream == null)
				return;

			lockStream.Dispose();
			lockStream = null;
		}
	}
}
