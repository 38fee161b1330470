using System;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RemoteCommandManager
	{
		public static void ExecuteRemoteCommands(Connection connection, RemoteCommandBatchContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			var host = context.ConnectionContext != null ? context.ConnectionContext.Host : null;
			if (string.IsNullOrWhiteSpace(host))
			{
				throw new InvalidOperationException("The batch names no host to run its commands on.");
			}

			using (var client = new Rebex.Net.Ssh())
			{
				client.Connect(host);
				client.Login(GetUserName(context.ConnectionContext), context.ConnectionContext.HostPassword ?? string.Empty);

				foreach (var command in context.Commands)
				{
					try
					{
						command.Status.Output = client.RunCommand(ToPowerShellCommandLine(command.Script)) ?? string.Empty;
					}
					catch (Exception ex)
					{
						command.Status.Exception = ex;
					}

					command.Status.Executed = true;
				}
			}
		}

		/// <summary>The account as the host takes it: DOMAIN\user when a domain is given.</summary>
		private static string GetUserName(ConnectionContext context)
		{
			var userName = context.HostUsername ?? string.Empty;
			return string.IsNullOrEmpty(context.HostDomain) || userName.Contains("\\") || userName.Contains("@")
				? userName
				: context.HostDomain + "\\" + userName;
		}

		/// <summary>The command line that runs the script in PowerShell, the script given encoded (Base64 of its UTF-16).</summary>
		private static string ToPowerShellCommandLine(string script)
		{
			return "powershell -NoProfile -NonInteractive -EncodedCommand " + Convert.ToBase64String(Encoding.Unicode.GetBytes(script ?? string.Empty));
		}
	}
}
