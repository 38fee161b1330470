using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class SandboxedController : NSObject
	{
		private const int O_RDONLY = 0;

		private Process _helper;

		[DllImport("libc", SetLastError = true, EntryPoint = "shm_open")]
		private static extern int shm_open(string name, int oflag, int mode);

		/// <summary>How long a call to the helper may take.</summary>
		internal virtual TimeSpan SandboxRequestTimeout
		{
			get { return TimeSpan.FromSeconds(10); }
		}

		/// <summary>The name of the helper's service.</summary>
		protected abstract string RdpIpcServiceName { get; }

		/// <summary>Who answers the helper's questions (credentials, certificates).</summary>
		public object Delegate { get; set; }

		/// <summary>The proxy of the helper's service, once the helper is started; null before.</summary>
		protected NSObject RemoteProxy { get; private set; }

		/// <summary>Makes the names of the shared memory of this process unique.</summary>
		protected string SharedMemorySuffix
		{
			get { return "." + NSProcessInfo.ProcessInfo.ProcessIdentifier; }
		}

		/// <summary>Starts the helper at its usual place.</summary>
		protected abstract void ConfigureWithApp();

		/// <summary>Starts the helper found at the path.</summary>
		protected abstract void ConfigureWithApp(string appPath);

		/// <summary>Starts the helper at the path, or at its usual place when none is given.</summary>
		internal void Launch(string appPath)
		{
			if (string.IsNullOrEmpty(appPath))
			{
				ConfigureWithApp();
			}
			else
			{
				ConfigureWithApp(appPath);
			}
		}

		/// <summary>
		/// Starts the helper application at the path, giving it the name of its service and this process; the helper
		/// then registers the service whose proxy this controller calls.
		/// </summary>
		protected void ConfigureWithApp<T>(string appPath) where T : NSObject
		{
			if (string.IsNullOrEmpty(appPath) || !(File.Exists(appPath) || Directory.Exists(appPath)))
			{
				throw new RdpIpcException(new NSException("NSInvalidArgumentException", "The remote desktop helper application is missing: " + appPath, null));
			}

			var executable = Directory.Exists(appPath)
				? Path.Combine(appPath, "Contents", "MacOS", Path.GetFileNameWithoutExtension(appPath))
				: appPath;
			var startInfo = new ProcessStartInfo(executable, string.Format("{0} {1} {2}", RdpIpcServiceName, NSProcessInfo.ProcessInfo.ProcessIdentifier, typeof(T).Name))
			{
				UseShellExecute = false,
			};
			_helper = Process.Start(startInfo);
			var deadline = DateTime.UtcNow + SandboxRequestTimeout;
			while (RemoteProxy == null && DateTime.UtcNow < deadline && !_helper.HasExited)
			{
				try
				{
					// null or an exception while the helper has not registered its service yet
					RemoteProxy = NSConnection.GetRootProxy<T>(RdpIpcServiceName, null);
				}
				catch (Exception)
				{
				}

				if (RemoteProxy == null)
				{
					Thread.Sleep(TimeSpan.FromMilliseconds(50));
				}
			}
			LogManager.LogDebug("Remote desktop helper started: " + executable, DebugLevel.Diagnostic);
		}

		/// <summary>Opens the named POSIX shared memory; the file descriptor, or -1.</summary>
		protected int OpenSharedMemory(string name, int flags)
		{
			return shm_open("/" + name.TrimStart('/'), flags == 0 ? O_RDONLY : flags, 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _helper != null)
			{
				try
				{
					if (!_helper.HasExited)
					{
						_helper.Kill();
					}
				}
				catch (InvalidOperationException)
				{
				}
				_helper.Dispose();
				_helper = null;
			}
			base.Dispose(disposing);
		}
	}
}
