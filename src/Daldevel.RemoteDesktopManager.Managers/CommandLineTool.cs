using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CommandLineTool
	{
		private const int TimeoutMilliseconds = 60000;

		/// <summary>The output of the tool; null when it is not installed, fails or takes too long (the error is logged).</summary>
		public static string Run(string fileName, string arguments, string input = null, IDictionary<string, string> environment = null)
		{
			var startInfo = new ProcessStartInfo(fileName, arguments)
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true,
			};

			if (environment != null)
			{
				foreach (var variable in environment)
				{
					startInfo.EnvironmentVariables[variable.Key] = variable.Value;
				}
			}

			try
			{
				using (var process = Process.Start(startInfo))
				{
					if (input != null)
					{
						process.StandardInput.WriteLine(input);
					}

					process.StandardInput.Close();
					var errorTask = process.StandardError.ReadToEndAsync();
					var outputTask = process.StandardOutput.ReadToEndAsync();

					if (!process.WaitForExit(TimeoutMilliseconds))
					{
						process.Kill();
						LogManager.LogInfo(fileName + " took too long.");
						return null;
					}

					if (process.ExitCode != 0)
					{
						LogManager.LogInfo(fileName + ": " + errorTask.Result.Trim());
						return null;
					}

					return outputTask.Result;
				}
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				LogManager.LogInfo(fileName + " is not installed: " + ex.Message);
				return null;
			}
			catch (InvalidOperationException ex)
			{
				LogManager.LogError(ex);
				return null;
			}
		}
	}
}
