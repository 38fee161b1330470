using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Daldevel.Protocols;
using Rebex.Net;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Daldevel.RemoteDesktopManager
{
	public class SshOutgoingTunnel : IDisposable
	{
		private SshClient client;
		private ForwardedPortLocal forwardedPort;
		private Action<string> log;

		public bool IsStarted
		{
			get { return forwardedPort != null && forwardedPort.IsStarted; }
		}

		/// <summary>
		/// Opens the SSH session (password, keyboard-interactive prompts through the handler, private key file or data)
		/// to a server whose key the user remembered; false, the reason logged, when it can't.
		/// </summary>
		public bool CreateSshSession(string host, int port, string loginName, string password, string privateKeyFileName, string privateKeyData, string privateKeyPassPhrase, EventHandler<SshAuthenticationRequestEventArgs> authenticationRequestHandler, Action<string> log)
		{
			this.log = log;
			try
			{
				var methods = new List<AuthenticationMethod>();

				var keyFile = LoadPrivateKey(privateKeyFileName, privateKeyData, privateKeyPassPhrase);
				if (keyFile != null)
				{
					methods.Add(new PrivateKeyAuthenticationMethod(loginName, keyFile));
				}

				if (!string.IsNullOrEmpty(password))
				{
					methods.Add(new PasswordAuthenticationMethod(loginName, password));
				}

				var interactive = new KeyboardInteractiveAuthenticationMethod(loginName);
				interactive.AuthenticationPrompt += (sender, e) =>
				{
					var args = new SshAuthenticationRequestEventArgs(e.Instruction);
					foreach (var prompt in e.Prompts)
					{
						args.Items.Add(new SshAuthenticationRequestItem(prompt.Request, !prompt.IsEchoed));
					}

					if (args.Items.Count == 1 && args.Items[0].IsSecret && !string.IsNullOrEmpty(password))
					{
						args.Items[0].Response = password;
					}
					else
					{
						authenticationRequestHandler?.Invoke(this, args);
					}

					if (args.Cancel)
					{
						throw new SshAuthenticationException("The authentication was cancelled.");
					}

					for (var i = 0; i < e.Prompts.Count && i < args.Items.Count; i++)
					{
						e.Prompts[i].Response = args.Items[i].Response ?? string.Empty;
					}
				};
				methods.Add(interactive);

				client = new SshClient(new ConnectionInfo(host, port > 0 ? port : 22, loginName, methods.ToArray()));
				client.HostKeyReceived += (sender, e) =>
				{
					var fingerprint = e.HostKeyName + " SHA256:" + e.FingerPrintSHA256;
					Log("Host key: " + fingerprint);
					e.CanTrust = KnownHosts.Find(host, port) == fingerprint;
				};
				client.Connect();
				return client.IsConnected;
			}
			catch (Exception ex)
			{
				Log(ex.Message);
				return false;
			}
		}

		/// <summary>Makes ready the forward of the local address and port to the remote host and port.</summary>
		public bool PrepareOutgoingTunnel(string localIp, string localPort, string remoteHost, string remotePort)
		{
			if (client == null || !client.IsConnected)
			{
				return false;
			}

			uint local, remote;
			if (!uint.TryParse((localPort ?? string.Empty).Trim(), out local) || !uint.TryParse((remotePort ?? string.Empty).Trim(), out remote) || local == 0 || remote == 0)
			{
				Log("The local and remote ports must be numbers.");
				return false;
			}

			try
			{
				var bound = string.IsNullOrWhiteSpace(localIp) ? "127.0.0.1" : localIp.Trim();
				var target = string.IsNullOrWhiteSpace(remoteHost) ? "127.0.0.1" : remoteHost.Trim();
				forwardedPort = new ForwardedPortLocal(bound, local, target, remote);
				forwardedPort.Exception += (sender, e) => Log(e.Exception.Message);
				client.AddForwardedPort(forwardedPort);
				return true;
			}
			catch (Exception ex)
			{
				Log(ex.Message);
				return false;
			}
		}

		public bool StartTunnel()
		{
			if (forwardedPort == null)
			{
				return false;
			}

			forwardedPort.Start();
			return forwardedPort.IsStarted;
		}

		public void StopTunnel()
		{
			try
			{
				if (forwardedPort != null && forwardedPort.IsStarted)
				{
					forwardedPort.Stop();
				}

				if (client != null && client.IsConnected)
				{
					client.Disconnect();
				}
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
		}

		public void Dispose()
		{
			StopTunnel();
			forwardedPort?.Dispose();
			client?.Dispose();
			forwardedPort = null;
			client = null;
		}

		private static PrivateKeyFile LoadPrivateKey(string fileName, string data, string passPhrase)
		{
			var phrase = string.IsNullOrEmpty(passPhrase) ? null : passPhrase;
			if (!string.IsNullOrEmpty(data))
			{
				return new PrivateKeyFile(new MemoryStream(Encoding.UTF8.GetBytes(data)), phrase);
			}

			if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
			{
				return new PrivateKeyFile(fileName, phrase);
			}

			return null;
		}

		private void Log(string message)
		{
			log?.Invoke(message);
		}
	}
}
