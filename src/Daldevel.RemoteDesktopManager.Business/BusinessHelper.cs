using System;
using System.Diagnostics;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class BusinessHelper
	{
		/// <summary>The memory of this process in MB.</summary>
		public static long CurrentMemoryUsage
		{
			get
			{
				using (var process = Process.GetCurrentProcess())
				{
					return process.WorkingSet64 / (1024 * 1024);
				}
			}
		}

		/// <summary>"host:port", or the host alone when the port is not set or the host already names one.</summary>
		public static string AddPortToHost(string host, int port)
		{
			if (string.IsNullOrEmpty(host) || port <= 0 || ExtractPort(host, -1) != -1)
			{
				return host;
			}

			return FormatIPv6(host) + ":" + port;
		}

		/// <summary>The port at the end of "host:port" ("[v6]:port", "scheme://host:port/path"), else the default.</summary>
		public static int ExtractPort(string host, int defaultPort = -1)
		{
			string hostPort = GetHostPort(host);
			if (string.IsNullOrEmpty(hostPort))
			{
				return defaultPort;
			}

			int colon = hostPort.LastIndexOf(':');
			if (colon < 0 || (hostPort.IndexOf(':') != colon && !hostPort.StartsWith("[", StringComparison.Ordinal)))
			{
				return defaultPort;
			}

			if (hostPort.StartsWith("[", StringComparison.Ordinal) && hostPort.LastIndexOf(']') > colon)
			{
				return defaultPort;
			}

			int port;
			return int.TryParse(hostPort.Substring(colon + 1), out port) ? port : defaultPort;
		}

		/// <summary>The host without its port (and without the brackets of an IPv6 address with a port).</summary>
		public static string TrimPort(string host)
		{
			if (string.IsNullOrEmpty(host) || ExtractPort(host, -1) == -1)
			{
				return host;
			}

			string trimmed = host.Substring(0, host.LastIndexOf(':'));
			if (trimmed.StartsWith("[", StringComparison.Ordinal) && trimmed.EndsWith("]", StringComparison.Ordinal))
			{
				trimmed = trimmed.Substring(1, trimmed.Length - 2);
			}

			return trimmed;
		}

		/// <summary>An IPv6 address in brackets, so that a port can follow it; other hosts as they are.</summary>
		public static string FormatIPv6(string host)
		{
			if (string.IsNullOrEmpty(host) || host.StartsWith("[", StringComparison.Ordinal) || host.IndexOf(':') == host.LastIndexOf(':'))
			{
				return host;
			}

			return "[" + host + "]";
		}

		public static string ExpandVariables(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			return VariableManager.ExpandVariables(value);
		}

		public static bool HasExited(Process process)
		{
			if (process == null)
			{
				return true;
			}

			try
			{
				return process.HasExited;
			}
			catch (InvalidOperationException)
			{
				return true;
			}
		}

		/// <summary>
		/// Runs a command line through the shell, in the current folder or else in the folder of the script it names;
		/// waits for its end when asked (timeout in seconds, 0 = no limit). Pause has no console to hold open here.
		/// </summary>
		public static Process RunCommandLine(string commandLine, bool useDefaultWorkingDirectory, bool waitForExit = false, int timeout = 0, bool pause = false)
		{
			if (string.IsNullOrWhiteSpace(commandLine))
			{
				return null;
			}

			commandLine = ExpandVariables(commandLine);
			var startInfo = new ProcessStartInfo("/bin/sh")
			{
				Arguments = "-c \"" + commandLine.Replace("\"", "\\\"") + "\"",
				UseShellExecute = false,
				CreateNoWindow = true,
			};

			if (!useDefaultWorkingDirectory)
			{
				string script = commandLine.Trim().Trim('"');
				if (File.Exists(script))
				{
					startInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(script));
				}
			}

			var process = Process.Start(startInfo);
			if (waitForExit && process != null)
			{
				if (timeout > 0)
				{
					process.WaitForExit(timeout * 1000);
				}
				else
				{
					process.WaitForExit();
				}
			}

			return process;
		}

		private static string GetHostPort(string host)
		{
			if (string.IsNullOrEmpty(host))
			{
				return host;
			}

			string value = host.Trim();
			int scheme = value.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				value = value.Substring(scheme + 3);
			}

			int slash = value.IndexOf('/');
			if (slash >= 0)
			{
				value = value.Substring(0, slash);
			}

			int at = value.LastIndexOf('@');
			return at >= 0 ? value.Substring(at + 1) : value;
		}
	}
}
