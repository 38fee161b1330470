using System;
using System.Diagnostics;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	public class ManagedTask : IDisposable
	{
		public delegate void ExitedHandler(object sender);

		public delegate void OutputDataReceivedHandler(object sender, string data);

		private readonly string _launchPath;
		private readonly string[] _arguments;
		private Process _process;

		public ManagedTask(string launchPath, string[] arguments)
		{
			_launchPath = launchPath;
			_arguments = arguments ?? new string[0];
		}

		/// <summary>The program exited.</summary>
		public event ExitedHandler Exited;

		/// <summary>The program wrote a line on its standard output or error.</summary>
		public event OutputDataReceivedHandler OutputDataReceived;

		/// <summary>The program runs.</summary>
		public bool Running
		{
			get
			{
				try
				{
					return _process != null && !_process.HasExited;
				}
				catch (InvalidOperationException)
				{
					return false;
				}
			}
		}

		public void Start()
		{
			if (Running)
				return;

			var startInfo = new ProcessStartInfo(_launchPath, string.Join(" ", _arguments.Select(Quote)))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true,
			};

			var process = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
			process.OutputDataReceived += OnOutput;
			process.ErrorDataReceived += OnOutput;
			process.Exited += OnExited;
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			_process = process;
		}

		/// <summary>Ends the program.</summary>
		public void Stop()
		{
			if (!Running)
				return;

			try
			{
				_process.Kill();
				_process.WaitForExit(5000);
			}
			catch (InvalidOperationException)
			{
			}
		}

		public void Dispose()
		{
			if (_process == null)
				return;

			Stop();
			_process.OutputDataReceived -= OnOutput;
			_process.ErrorDataReceived -= OnOutput;
			_process.Exited -= OnExited;
			_process.Dispose();
			_process = null;
		}

		private void OnOutput(object sender, DataReceivedEventArgs e)
		{
			if (e.Data != null)
				OutputDataReceived?.Invoke(this, e.Data);
		}

		private void OnExited(object sender, EventArgs e)
		{
			Exited?.Invoke(this);
		}

		private static string Quote(string argument)
		{
			if (string.IsNullOrEmpty(argument))
				return "\"\"";
			return argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? argument : "\"" + argument.Replace("\"", "\\\"") + "\"";
		}
	}
}
