using System;
using System.Diagnostics;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager
{
	public static class EnvironmentEx
	{
		private static Assembly ProgramAssembly
		{
			get { return Assembly.GetEntryAssembly() ?? typeof(EnvironmentEx).Assembly; }
		}

		public static string AssemblyCompany
		{
			get
			{
				var attribute = ProgramAssembly.GetCustomAttribute<AssemblyCompanyAttribute>();
				return attribute != null ? attribute.Company : string.Empty;
			}
		}

		public static string AssemblyVersion
		{
			get { return ProgramAssembly.GetName().Version.ToString(); }
		}

		/// <summary>The runtime running the program: Mono's display name under Mono, else the CLR version.</summary>
		public static string DotNetRunTime
		{
			get
			{
				var mono = Type.GetType("Mono.Runtime");
				var displayName = mono != null ? mono.GetMethod("GetDisplayName", BindingFlags.NonPublic | BindingFlags.Static) : null;
				if (displayName != null)
				{
					return "Mono " + displayName.Invoke(null, null);
				}

				return ".NET " + Environment.Version;
			}
		}

		/// <summary>True when a debugger is attached (the program is run from a development environment).</summary>
		public static bool IsDevelopmentComputer
		{
			get { return Debugger.IsAttached; }
		}

		public static Process CurrentProcess
		{
			get { return Process.GetCurrentProcess(); }
		}

		public static string RunningArchitectureBit
		{
			get { return Environment.Is64BitProcess ? "64-bit" : "32-bit"; }
		}
	}
}
