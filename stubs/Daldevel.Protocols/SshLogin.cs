// Stands in for Daldevel.Protocols' SSH session set-up, shared by the SSH terminal and the SFTP and SCP clients:
// builds SSH.NET's connection (password, keys, keyboard-interactive, proxy) and checks the server key against the
// known hosts kept in the user's data folder, which the app's SSH tunnel and the Rebex stand-in read too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Daldevel.Protocols
{
	internal sealed class SshLogin
	{
		public string Host;
		public int Port = 22;
		public string User;
		public string Password;
		public string KeyPath;
		public string KeyData;
		public string KeyPassword;
		// Tries the user's default key files (~/.ssh/id_*) that need no passphrase, as ssh does.
		public bool UseDefaultKeys;
		public ProxyType ProxyType;
		public string ProxyHost;
		public int ProxyPort;
		public string ProxyUser;
		public string ProxyPassword;
		public NetworkFamilyHint Family;
		public string ExpectedPasswordPrompt;

		// Answers a keyboard-interactive prompt: (instruction, prompt, echo) -> response, or null to give up.
		public Func<string, string, bool, string> Prompt;
		// Decides on an unknown or changed server key.
		public Func<SshServerAuthenticationCode, string, SshServerAuthenticationResponse> CheckServer;
		public Action<LogType, string> Log;

		// Set when the user refused the server key, so that the failure reads as aborted.
		public bool ServerKeyRefused;

		public ConnectionInfo CreateConnectionInfo()
		{
			return CreateConnectionInfo(Host, Port);
		}

		public ConnectionInfo CreateConnectionInfo(string host, int port)
		{
			var user = string.IsNullOrEmpty(User) ? Environment.UserName : User;
			var methods = new List<AuthenticationMethod>();

			var keys = LoadKeys();
			if (keys.Count > 0)
				methods.Add(new PrivateKeyAuthenticationMethod(user, keys.ToArray()));

			if (!string.IsNullOrEmpty(Password))
				methods.Add(new PasswordAuthenticationMethod(user, Password));

			var interactive = new KeyboardInteractiveAuthenticationMethod(user);
			interactive.AuthenticationPrompt += OnAuthenticationPrompt;
			methods.Add(interactive);

			var target = host;
			if (Family != NetworkFamilyHint.Default && (ProxyType == ProxyType.None || string.IsNullOrEmpty(ProxyHost)))
				target = ProxySocket.Resolve(host, Family).ToString();

			ConnectionInfo info;
			var proxy = ToSshNetProxy(ProxyType);
			if (proxy != ProxyTypes.None && !string.IsNullOrEmpty(ProxyHost))
				info = new ConnectionInfo(target, port <= 0 ? 22 : port, user, proxy, ProxyHost, ProxyPort, ProxyUser, ProxyPassword, methods.ToArray());
			else
				info = new ConnectionInfo(target, port <= 0 ? 22 : port, user, methods.ToArray());
			info.Timeout = TimeSpan.FromSeconds(30);
			return info;
		}

		private static ProxyTypes ToSshNetProxy(ProxyType type)
		{
			switch (type)
			{
				case ProxyType.Http:
				case ProxyType.Http10:
				case ProxyType.HttpDigest:
					return ProxyTypes.Http;
				case ProxyType.Socks4:
				case ProxyType.Socks4a:
					return ProxyTypes.Socks4;
				case ProxyType.Socks5:
					return ProxyTypes.Socks5;
				default:
					return ProxyTypes.None;
			}
		}

		private List<IPrivateKeySource> LoadKeys()
		{
			var keys = new List<IPrivateKeySource>();
			var passphrase = string.IsNullOrEmpty(KeyPassword) ? null : KeyPassword;
			try
			{
				if (!string.IsNullOrEmpty(KeyData))
				{
					keys.Add(new PrivateKeyFile(new MemoryStream(Encoding.UTF8.GetBytes(KeyData)), passphrase));
				}
				else if (!string.IsNullOrEmpty(KeyPath))
				{
					keys.Add(new PrivateKeyFile(ExpandHome(KeyPath), passphrase));
				}
			}
			catch (Exception ex)
			{
				WriteLog(LogType.Error, "Unable to read the private key: " + ex.Message);
			}

			if (UseDefaultKeys)
			{
				var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh");
				foreach (var name in new[] { "id_ed25519", "id_ecdsa", "id_rsa" })
				{
					var path = Path.Combine(folder, name);
					if (!File.Exists(path))
						continue;
					try
					{
						keys.Add(new PrivateKeyFile(path));
					}
					catch (Exception)
					{
						// A key with a passphrase is skipped, as without an agent nothing can unlock it.
					}
				}
			}
			return keys;
		}

		private static string ExpandHome(string path)
		{
			if (path.StartsWith("~/", StringComparison.Ordinal))
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), path.Substring(2));
			return path;
		}

		private void OnAuthenticationPrompt(object sender, AuthenticationPromptEventArgs e)
		{
			foreach (var prompt in e.Prompts)
			{
				string response = null;
				var request = prompt.Request ?? string.Empty;
				var expected = string.IsNullOrEmpty(ExpectedPasswordPrompt) ? "password" : ExpectedPasswordPrompt;
				if (!prompt.IsEchoed && !string.IsNullOrEmpty(Password) && request.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0)
					response = Password;
				else if (Prompt != null)
					response = Prompt(e.Instruction, request, prompt.IsEchoed);
				prompt.Response = response ?? string.Empty;
			}
		}

		// Checks the server key on connection; attach before Connect.
		public void Attach(BaseClient client)
		{
			client.HostKeyReceived += (sender, e) =>
			{
				var fingerprint = e.HostKeyName + " SHA256:" + e.FingerPrintSHA256;
				var known = KnownHosts.Find(Host, Port);
				if (known == fingerprint)
				{
					e.CanTrust = true;
					return;
				}

				var code = known == null ? SshServerAuthenticationCode.NewServer : SshServerAuthenticationCode.KeyMismatch;
				var answer = CheckServer != null ? CheckServer(code, fingerprint) : SshServerAuthenticationResponse.Close;
				switch (answer)
				{
					case SshServerAuthenticationResponse.AcceptAndSave:
						KnownHosts.Save(Host, Port, fingerprint);
						e.CanTrust = true;
						break;
					case SshServerAuthenticationResponse.Accept:
						e.CanTrust = true;
						break;
					default:
						ServerKeyRefused = true;
						e.CanTrust = false;
						WriteLog(LogType.Error, "The server key was refused: " + fingerprint);
						break;
				}
			};
		}

		// Maps what SSH.NET threw to a completion code.
		public CompletionCode ToCompletionCode(Exception ex)
		{
			if (ServerKeyRefused)
				return CompletionCode.Aborted;
			if (ex is SshAuthenticationException)
				return CompletionCode.AuthenticationFailed;
			if (ex is SshOperationTimeoutException || ex is TimeoutException)
				return CompletionCode.Timeout;
			if (ex is ProxyException || ex is ProxyAuthenticationException)
				return CompletionCode.ProxyFailed;
			if (ex is SftpPathNotFoundException || ex is FileNotFoundException || ex is ScpException && ex.Message.IndexOf("No such file", StringComparison.OrdinalIgnoreCase) >= 0)
				return CompletionCode.FileNotFound;
			if (ex is SftpPermissionDeniedException || ex is UnauthorizedAccessException)
				return CompletionCode.AccessDenied;
			var socket = ex as SocketException;
			if (socket != null)
				return socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData
					? CompletionCode.HostNotFound
					: CompletionCode.ConnectionFailed;
			if (ex is SshConnectionException)
				return CompletionCode.ConnectionLost;
			return CompletionCode.Failed;
		}

		private void WriteLog(LogType type, string message)
		{
			Log?.Invoke(type, message);
		}
	}

	// The server keys the user chose to remember, one "[host]:port fingerprint" a line.
	public static class KnownHosts
	{
		private static readonly object s_lock = new object();

		private static string FilePath
		{
			get
			{
				var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RemoteDesktopManager");
				return Path.Combine(folder, "ssh_known_hosts");
			}
		}

		private static string Key(string host, int port)
		{
			return "[" + (host ?? string.Empty).ToLowerInvariant() + "]:" + (port <= 0 ? 22 : port);
		}

		public static string Find(string host, int port)
		{
			lock (s_lock)
			{
				if (!File.Exists(FilePath))
					return null;
				var key = Key(host, port) + " ";
				var line = File.ReadAllLines(FilePath).LastOrDefault(l => l.StartsWith(key, StringComparison.Ordinal));
				return line == null ? null : line.Substring(key.Length);
			}
		}

		public static void Save(string host, int port, string fingerprint)
		{
			lock (s_lock)
			{
				var key = Key(host, port) + " ";
				var lines = File.Exists(FilePath)
					? File.ReadAllLines(FilePath).Where(l => !l.StartsWith(key, StringComparison.Ordinal)).ToList()
					: new List<string>();
				lines.Add(key + fingerprint);
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllLines(FilePath, lines);
			}
		}
	}
}
