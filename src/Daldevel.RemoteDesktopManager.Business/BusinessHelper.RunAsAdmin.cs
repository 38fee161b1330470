using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class BusinessHelper
	{
		/// <summary>Rewrites the start info so that its program runs with administrator privileges.</summary>
		public static void SetProcessStartInfoForRunAsAdmin(ProcessStartInfo processStartInfo)
		{
			if (processStartInfo == null || string.IsNullOrEmpty(processStartInfo.FileName))
			{
				return;
			}

			var command = QuoteForShell(processStartInfo.FileName);
			if (!string.IsNullOrEmpty(processStartInfo.Arguments))
			{
				command += " " + processStartInfo.Arguments;
			}

			if (!string.IsNullOrEmpty(processStartInfo.WorkingDirectory))
			{
				command = "cd " + QuoteForShell(processStartInfo.WorkingDirectory) + " && " + command;
			}

			var script = "do shell script \"" + command.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\" with administrator privileges";

			processStartInfo.FileName = "/usr/bin/osascript";
			processStartInfo.Arguments = "-e " + QuoteForShell(script);
			processStartInfo.Verb = "runas";
		}

		internal static string QuoteForShell(string value)
		{
			return "'" + value.Replace("'", "'\\''") + "'";
		}
	}
}
