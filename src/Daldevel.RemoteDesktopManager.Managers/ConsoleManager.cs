using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConsoleManager
	{
		public const string RestartSwitch = "/restart";

		public static bool ConsoleMode { get; set; }

		public static bool RestartSwitchFound { get; private set; }

		// Reads the arguments; returns an exit code when the program must stop after them, else null.
		public static int? ProcessArguments(string[] args)
		{
			if (args == null)
				return null;

			foreach (var arg in args)
			{
				if (string.IsNullOrEmpty(arg))
					continue;

				if (string.Equals(arg, RestartSwitch, StringComparison.OrdinalIgnoreCase) || string.Equals(arg, "-restart", StringComparison.OrdinalIgnoreCase))
				{
					RestartSwitchFound = true;
					continue;
				}

				if (IsHandlerUrl(arg))
				{
					var result = ProtocolHandlerManager.Process(ToHandlerUrl(arg));
					if (result != null)
						return result;
				}
			}

			return null;
		}

		private static bool IsHandlerUrl(string arg)
		{
			return arg.StartsWith("rdmhandler:", true, CultureInfo.InvariantCulture) || arg.StartsWith("remotedesktopmanager:", true, CultureInfo.InvariantCulture);
		}

		// remotedesktopmanager://open?... is read as rdmhandler://open?...
		private static string ToHandlerUrl(string arg)
		{
			var index = arg.IndexOf(':');
			return "rdmhandler" + arg.Substring(index);
		}
	}
}
