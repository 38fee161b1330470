// Stands in for Rebex (a paid library, not used here): Rebex.Net.Ssh, an SSH client that logs in and runs commands,
// handing on to SSH.NET. As SSH.NET sends the login with the key exchange, it trusts, before the login, only a server
// key remembered in Daldevel.Protocols' known hosts (Rebex leaves the caller to check Session.Fingerprint).
using System;
using System.Collections.Generic;
using Daldevel.Protocols;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Rebex.Net
{
	// An SSH session that an Sftp client can bind to.
	public class SshSession
	{
		internal SshSession(string host, int port)
		{
			Host = host;
			Port = port;
		}

		public string Host { get; private set; }
		public int Port { get; private set; }
		public string UserName { get; internal set; }
		public string Fingerprint { get; internal set; }
		internal string Password { get; set; }
		internal bool IsAuthenticated { get; set; }

		internal ConnectionInfo CreateConnectionInfo(EventHandler<SshAuthenticationRequestEventArgs> requestHandler, object sender)
		{
			var methods = new List<AuthenticationMethod>();
			if (Password != null)
				methods.Add(new PasswordAuthenticationMethod(UserName, Password));
			var interactive = new KeyboardInteractiveAuthenticationMethod(UserName);
			interactive.AuthenticationPrompt += (s, e) =>
			{
				var args = new SshAuthenticationRequestEventArgs(e.Instruction);
				foreach (var prompt in e.Prompts)
					args.Items.Add(new SshAuthenticationRequestItem(prompt.Request, !prompt.IsEchoed));
				if (args.Items.Count == 1 && args.Items[0].IsSecret && Password != null)
					args.Items[0].Response = Password;
				else
					requestHandler?.Invoke(sender, args);
				if (args.Cancel)
					throw new SshAuthenticationException("The authentication was cancelled.");
				for (int i = 0; i < e.Prompts.Count && i < args.Items.Count; i++)
					e.Prompts[i].Response = args.Items[i].Response ?? string.Empty;
			};
			methods.Add(interactive);
			return new ConnectionInfo(Host, Port, UserName, methods.ToArray());
		}

		internal void Attach(BaseClient client)
		{
			client.HostKeyReceived += (s, e) =>
			{
				Fingerprint = e.HostKeyName + " SHA256:" + e.FingerPrintSHA256;
				e.CanTrust = KnownHosts.Find(Host, Port) == Fingerprint;
			};
		}
	}

	public class Ssh : IDisposable
	{
		private SshClient m_client;

		public SshSession Session { get; private set; }

		public bool IsConnected
		{
			get { return m_client != null && m_client.IsConnected; }
		}

		// Raised for keyboard-interactive prompts that the password does not answer.
		public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest;

		// Rebex connects first and logs in after; SSH.NET does both at once, so Connect only records the server.
		public void Connect(string serverName)
		{
			Connect(serverName, 22);
		}

		public void Connect(string serverName, int serverPort)
		{
			if (string.IsNullOrEmpty(serverName))
				throw new ArgumentNullException(nameof(serverName));
			Session = new SshSession(serverName, serverPort <= 0 ? 22 : serverPort);
		}

		public void Login(string userName, string password)
		{
			if (Session == null)
				throw new InvalidOperationException("Not connected.");
			Session.UserName = userName;
			Session.Password = password;
			m_client = new SshClient(Session.CreateConnectionInfo(AuthenticationRequest, this));
			Session.Attach(m_client);
			m_client.Connect();
			Session.IsAuthenticated = true;
		}

		// Runs a command and returns what it printed (standard output, then standard error).
		public string RunCommand(string command)
		{
			if (m_client == null)
				throw new InvalidOperationException("Not logged in.");
			using (var cmd = m_client.CreateCommand(command))
			{
				var output = cmd.Execute();
				return string.IsNullOrEmpty(cmd.Error) ? output : output + cmd.Error;
			}
		}

		public void Disconnect()
		{
			if (m_client != null)
			{
				m_client.Disconnect();
				m_client.Dispose();
				m_client = null;
			}
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
