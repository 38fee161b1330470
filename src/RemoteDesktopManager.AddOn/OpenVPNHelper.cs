/*
 * Converts between an OpenVPNConfiguration object and an OpenVPN client .ovpn text file, plus the
 * certificate and key files that file names. Export writes the directives in a fixed order, then
 * writes each referenced file that has bytes beside the config, under a name cleaned by
 * RemoveIllegalPathCharacters so the config can refer to it by bare name. Import reads a file line
 * by line and splits each line with SplitOvpnLine. It maps known directives onto properties,
 * tracks <connection> blocks to route per-host settings, and loads referenced certificate files
 * into memory. Both methods report the outcome through UIService and return null on failure.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager.AddOn.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace RemoteDesktopManager.AddOn
{
	public static class OpenVPNHelper
	{
		/// <summary>
		/// Writes RemoteDesktopManager.ovpn into path, creating the directory if needed, and
		/// returns the file's full path. On an error it shows a message, logs the error and returns
		/// null. It changes the object passed in: ConfigFile is set and the five file-name
		/// properties are replaced by their cleaned forms. showResult decides whether success is
		/// announced and which of two failure messages is shown.
		/// </summary>
		public static string Export(OpenVPNConfiguration openvpnConfig, string path, bool showResult)
		{
			try
			{
				Directory.CreateDirectory(path);
				openvpnConfig.ConfigFile = System.IO.Path.Combine(path, "RemoteDesktopManager.ovpn");
				// Names are cleaned before any line is written, so the ca/cert/key/tls-auth/pkcs12
				// directives and the side files written later use identical names. For example,
				// "certs/ca.crt" becomes "certsca.crt", which OpenVPN then resolves in the
				// config's own folder.
				openvpnConfig.CAFileName = OpenVPNHelper.RemoveIllegalPathCharacters(openvpnConfig.CAFileName);
				openvpnConfig.CertFileName = OpenVPNHelper.RemoveIllegalPathCharacters(openvpnConfig.CertFileName);
				openvpnConfig.KeyFileName = OpenVPNHelper.RemoveIllegalPathCharacters(openvpnConfig.KeyFileName);
				openvpnConfig.TLSKey = OpenVPNHelper.RemoveIllegalPathCharacters(openvpnConfig.TLSKey);
				openvpnConfig.PKCS12FileName = OpenVPNHelper.RemoveIllegalPathCharacters(openvpnConfig.PKCS12FileName);
				// With append set to false, an existing RemoteDesktopManager.ovpn in the folder is
				// overwritten rather than extended.
				StreamWriter streamWriter = new StreamWriter(openvpnConfig.ConfigFile, false);
				streamWriter.WriteLine("client");
				// Each entry with a non-empty Host emits a remote line followed by its own
				// options. An entry with an empty Host contributes nothing, not even its proxy or
				// retry settings.
				for (int i = 0; i < openvpnConfig.HostConfigurations.Count; i++)
				{
					if (!string.IsNullOrEmpty(openvpnConfig.HostConfigurations[i].Host))
					{
						streamWriter.WriteLine("remote " + openvpnConfig.HostConfigurations[i].Host + " " + openvpnConfig.HostConfigurations[i].Port);
						// Chooses the proto in this order: a per-host HTTP proxy forces
						// tcp-client, because OpenVPN's http-proxy runs over TCP. Otherwise the
						// host's own Proto is used, and failing that the config-wide Protocol.
						if (!string.IsNullOrEmpty(openvpnConfig.HostConfigurations[i].HttpProxyHost))
						{
							streamWriter.WriteLine("proto tcp-client");
						}
						else if (!string.IsNullOrEmpty(openvpnConfig.HostConfigurations[i].Proto))
						{
							streamWriter.WriteLine("proto " + openvpnConfig.HostConfigurations[i].Proto);
						}
						else if (!string.IsNullOrEmpty(openvpnConfig.Protocol))
						{
							streamWriter.WriteLine("proto " + openvpnConfig.Protocol);
						}
						// Numeric options are written only when positive, so 0 or a negative value
						// means the option is left out.
						if (openvpnConfig.HostConfigurations[i].LPort > 0)
						{
							streamWriter.WriteLine("lport " + openvpnConfig.HostConfigurations[i].LPort);
						}
						if (openvpnConfig.HostConfigurations[i].ConnectRetry > 0)
						{
							streamWriter.WriteLine("connect-retry " + openvpnConfig.HostConfigurations[i].ConnectRetry);
						}
						if (openvpnConfig.HostConfigurations[i].ConnectRetryMax > 0)
						{
							streamWriter.WriteLine("connect-retry-max " + openvpnConfig.HostConfigurations[i].ConnectRetryMax);
						}
						// The http-proxy line needs both a host and a port above 0; a host without
						// a port writes nothing here, although proto has already been forced to
						// tcp-client.
						if (!string.IsNullOrEmpty(openvpnConfig.HostConfigurations[i].HttpProxyHost) && openvpnConfig.HostConfigurations[i].HttpProxyHostPort > 0)
						{
							streamWriter.WriteLine("http-proxy " + openvpnConfig.HostConfigurations[i].HttpProxyHost + " " + openvpnConfig.HostConfigurations[i].HttpProxyHostPort);
						}
						if (openvpnConfig.HostConfigurations[i].HttpProxyTimeout > 0)
						{
							streamWriter.WriteLine("http-proxy-timeout " + openvpnConfig.HostConfigurations[i].HttpProxyTimeout);
						}
						if (openvpnConfig.HostConfigurations[i].HttpProxyRetry)
						{
							streamWriter.WriteLine("http-proxy-retry");
						}
						if (!string.IsNullOrEmpty(openvpnConfig.HostConfigurations[i].SocksProxyHost) && openvpnConfig.HostConfigurations[i].SocksProxyHostPort > 0)
						{
							streamWriter.WriteLine("socks-proxy " + openvpnConfig.HostConfigurations[i].SocksProxyHost + " " + openvpnConfig.HostConfigurations[i].SocksProxyHostPort);
						}
						if (openvpnConfig.HostConfigurations[i].SocksProxyRetry)
						{
							streamWriter.WriteLine("socks-proxy-retry");
						}
						if (openvpnConfig.HostConfigurations[i].NoBind)
						{
							streamWriter.WriteLine("nobind");
						}
						if (openvpnConfig.HostConfigurations[i].AllowFloat)
						{
							streamWriter.WriteLine("float");
						}
					}
				}
				if (!string.IsNullOrEmpty(openvpnConfig.Device))
				{
					streamWriter.WriteLine("dev " + openvpnConfig.Device);
				}
				if (!string.IsNullOrEmpty(openvpnConfig.DeviceNode))
				{
					streamWriter.WriteLine("dev-node " + openvpnConfig.DeviceNode);
				}
				// A config-wide HTTP proxy also forces tcp-client. Otherwise the global Protocol
				// is written here only when the host list is empty, since each remote line already
				// falls back to Protocol when the list has entries.
				if (!string.IsNullOrEmpty(openvpnConfig.HttpProxy))
				{
					streamWriter.WriteLine("proto tcp-client");
				}
				else if (!string.IsNullOrEmpty(openvpnConfig.Protocol))
				{
					if (openvpnConfig.HostConfigurations.Count == 0)
					{
						streamWriter.WriteLine("proto " + openvpnConfig.Protocol);
					}
				}
				if (openvpnConfig.RemoteRandom)
				{
					streamWriter.WriteLine("remote-random");
				}
				if (!string.IsNullOrEmpty(openvpnConfig.ResolveRetry))
				{
					streamWriter.WriteLine("resolv-retry " + openvpnConfig.ResolveRetry);
				}
				if (openvpnConfig.NoBind)
				{
					streamWriter.WriteLine("nobind");
				}
				if (openvpnConfig.PersistKey)
				{
					streamWriter.WriteLine("persist-key");
				}
				if (openvpnConfig.PersistTun)
				{
					streamWriter.WriteLine("persist-tun");
				}
				// The global proxy port is a string, unlike the per-host integer, so here it only
				// needs to be non-empty.
				if (!string.IsNullOrEmpty(openvpnConfig.HttpProxy) && !string.IsNullOrEmpty(openvpnConfig.HttpProxyPort))
				{
					streamWriter.WriteLine("http-proxy " + openvpnConfig.HttpProxy + " " + openvpnConfig.HttpProxyPort);
				}
				if (openvpnConfig.HttpProxyRetry)
				{
					streamWriter.WriteLine("http-proxy-retry");
				}
				if (openvpnConfig.MuteReplayWarnings)
				{
					streamWriter.WriteLine("mute-replay-warnings");
				}
				if (openvpnConfig.NSCertType)
				{
					streamWriter.WriteLine("ns-cert-type server");
				}
				// A TLSType up to 1 is appended as the key direction. For example, TLSType 1 gives
				// "tls-auth", the quoted key name, then "1". Any larger value omits the direction.
				if (!string.IsNullOrEmpty(openvpnConfig.TLSKey))
				{
					if (openvpnConfig.TLSType <= 1)
					{
						streamWriter.WriteLine("tls-auth " + ProcessArgumentBuilder.QuoteString(openvpnConfig.TLSKey) + " " + openvpnConfig.TLSType);
					}
					else
					{
						streamWriter.WriteLine("tls-auth " + ProcessArgumentBuilder.QuoteString(openvpnConfig.TLSKey));
					}
				}
				if (!string.IsNullOrEmpty(openvpnConfig.Cipher))
				{
					streamWriter.WriteLine("cipher " + openvpnConfig.Cipher);
				}
				if (openvpnConfig.CompLZO)
				{
					streamWriter.WriteLine("comp-lzo");
				}
				if (openvpnConfig.Verb > 0)
				{
					streamWriter.WriteLine("verb " + openvpnConfig.Verb);
				}
				if (openvpnConfig.Mute > 0)
				{
					streamWriter.WriteLine("mute " + openvpnConfig.Mute);
				}
				if (openvpnConfig.ExplicitExitNotify)
				{
					streamWriter.WriteLine("explicit-exit-notify");
				}
				if (openvpnConfig.AuthUserPass)
				{
					streamWriter.WriteLine("auth-user-pass");
				}
				if (!string.IsNullOrEmpty(openvpnConfig.AuthRetry))
				{
					streamWriter.WriteLine("auth-retry " + openvpnConfig.AuthRetry);
				}
				// UsePKCS12 chooses a single pkcs12 bundle and suppresses the separate ca, cert
				// and key lines. The side files for all of them are still written further down if
				// their bytes are present.
				if (openvpnConfig.UsePKCS12)
				{
					if (!string.IsNullOrEmpty(openvpnConfig.PKCS12FileName))
					{
						streamWriter.WriteLine("pkcs12 " + ProcessArgumentBuilder.QuoteString(openvpnConfig.PKCS12FileName));
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(openvpnConfig.CAFileName))
					{
						streamWriter.WriteLine("ca " + ProcessArgumentBuilder.QuoteString(openvpnConfig.CAFileName));
					}
					if (!string.IsNullOrEmpty(openvpnConfig.CertFileName))
					{
						streamWriter.WriteLine("cert " + ProcessArgumentBuilder.QuoteString(openvpnConfig.CertFileName));
					}
					if (!string.IsNullOrEmpty(openvpnConfig.KeyFileName))
					{
						streamWriter.WriteLine("key " + ProcessArgumentBuilder.QuoteString(openvpnConfig.KeyFileName));
					}
				}
				// Extra directives kept by Import go last, exactly as stored, and empty entries
				// are skipped.
				if (openvpnConfig.AdditionalParameters.Count > 0)
				{
					foreach (string additionalParameter in openvpnConfig.AdditionalParameters)
					{
						if (!string.IsNullOrEmpty(additionalParameter))
						{
							streamWriter.WriteLine(additionalParameter);
						}
					}
				}
				// The config is closed before the side files are written. Each side file is
				// written only when both its cleaned name and its bytes are present, and
				// File.WriteAllBytes replaces any existing file of that name in path.
				streamWriter.Close();
				if (!string.IsNullOrEmpty(openvpnConfig.CAFileName) && openvpnConfig.CAFileData != null)
				{
					File.WriteAllBytes(System.IO.Path.Combine(path, openvpnConfig.CAFileName), openvpnConfig.CAFileData);
				}
				if (!string.IsNullOrEmpty(openvpnConfig.CertFileName))
				{
					if (openvpnConfig.CertFileData != null)
					{
						File.WriteAllBytes(System.IO.Path.Combine(path, openvpnConfig.CertFileName), openvpnConfig.CertFileData);
					}
				}
				if (!string.IsNullOrEmpty(openvpnConfig.KeyFileName) && openvpnConfig.KeyFileData != null)
				{
					File.WriteAllBytes(System.IO.Path.Combine(path, openvpnConfig.KeyFileName), openvpnConfig.KeyFileData);
				}
				if (!string.IsNullOrEmpty(openvpnConfig.TLSKey))
				{
					if (openvpnConfig.TLSKeyFile != null)
					{
						File.WriteAllBytes(System.IO.Path.Combine(path, openvpnConfig.TLSKey), openvpnConfig.TLSKeyFile);
					}
				}
				if (!string.IsNullOrEmpty(openvpnConfig.PKCS12FileName))
				{
					if (openvpnConfig.PKCS12FileData != null)
					{
						File.WriteAllBytes(System.IO.Path.Combine(path, openvpnConfig.PKCS12FileName), openvpnConfig.PKCS12FileData);
					}
				}
				// The success message names the folder, not the .ovpn file; the file path is
				// returned to the caller instead.
				if (showResult)
				{
					UIService.ShowMessage(string.Format(OpenVPNResources.ConfigExportedToX, path));
				}
				return openvpnConfig.ConfigFile;
			}
			catch (Exception ex)
			{
				// Any exception from directory creation or from any write ends up here, so a
				// partly written set of files can remain in path.
				if (showResult)
				{
					UIService.ShowErrorMessage(OpenVPNResources.CouldNotExportConfigurationMakeSureYouHavePermission + path, false);
				}
				else
				{
					UIService.ShowErrorMessage(OpenVPNResources.CouldNotCreateTempFilesForConnection, false);
				}
				LogService.LogError(ex);
			}
			return null;
		}

		/// <summary>
		/// Parses the .ovpn file at readFile into a new configuration, or returns null after
		/// showing an error. Relative certificate paths are resolved against the file's own
		/// directory and those files are read at once, so a missing referenced file fails the whole
		/// import. A successful parse is announced to the user.
		/// </summary>
		public static OpenVPNConfiguration Import(string readFile)
		{
			OpenVPNConfiguration openVPNConfiguration = new OpenVPNConfiguration();
			openVPNConfiguration.HostConfigurations = new List<OpenVPNConnection>();
			openVPNConfiguration.AdditionalParameters = new List<string>();
			// Collapses every run of whitespace, tabs included, into one space. For example,
			// "remote   host1\t443" becomes "remote host1 443", so the later split on single
			// spaces yields clean tokens.
			Regex regex = new Regex("\\s+", RegexOptions.None);
			// inConnectionBlock routes per-host directives. connectionIndex counts closed blocks
			// and addresses the entry added by the currently open <connection>.
			bool inConnectionBlock = false;
			int connectionIndex = 0;
			FileInfo fileInfo = new FileInfo(readFile);
			StreamReader streamReader = File.OpenText(readFile);
			try
			{
				string line;
				while ((line = streamReader.ReadLine()) != null)
				{
					line = regex.Replace(line, " ");
					line = line.Trim();
					if (!string.IsNullOrEmpty(line))
					{
						// Lines beginning with '#' or ';' are OpenVPN comments and are ignored.
						if (!(line.Substring(0, 1) == "#"))
						{
							if (!(line.Substring(0, 1) == ";"))
							{
								// parts[0] is the directive name and the following parts are its
								// arguments, with quoted arguments kept whole.
								string[] parts = OpenVPNHelper.SplitOvpnLine(line);
								switch (parts[0])
								{
									// Opening a block appends an empty connection that the
									// following directives fill until </connection>.
									case "<connection>":
										inConnectionBlock = true;
										openVPNConfiguration.HostConfigurations.Add(new OpenVPNConnection());
										break;
									case "</connection>":
										inConnectionBlock = false;
										connectionIndex++;
										break;
									// Directives with a per-host form set the current block's
									// entry when inside a block, and config-wide properties
									// otherwise.
									case "connect-retry":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].ConnectRetry = Convert.ToInt32(parts[1]);
										}
										else
										{
											openVPNConfiguration.ConnectRetry = Convert.ToInt32(parts[1]);
										}
										break;
									case "connect-retry-max":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].ConnectRetryMax = Convert.ToInt32(parts[1]);
										}
										else
										{
											openVPNConfiguration.ConnectRetryMax = Convert.ToInt32(parts[1]);
										}
										break;
									case "float":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].AllowFloat = true;
										}
										else
										{
											openVPNConfiguration.AllowFloat = true;
										}
										break;
									case "http-proxy":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].HttpProxyHost = parts[1];
											openVPNConfiguration.HostConfigurations[connectionIndex].HttpProxyHostPort = Convert.ToInt32(parts[2]);
										}
										else
										{
											openVPNConfiguration.HttpProxy = parts[1];
											openVPNConfiguration.HttpProxyPort = parts[2];
										}
										break;
									case "http-proxy-retry":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].HttpProxyRetry = true;
										}
										else
										{
											openVPNConfiguration.HttpProxyRetry = true;
										}
										break;
									case "http-proxy-timeout":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].HttpProxyTimeout = Convert.ToInt32(parts[1]);
										}
										else
										{
											openVPNConfiguration.HttpProxyTimeout = Convert.ToInt32(parts[1]);
										}
										break;
									case "lport":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].LPort = Convert.ToInt32(parts[1]);
										}
										else
										{
											openVPNConfiguration.LocalPort = Convert.ToInt32(parts[1]);
										}
										break;
									case "nobind":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].NoBind = true;
										}
										else
										{
											openVPNConfiguration.NoBind = true;
										}
										break;
									case "proto":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].Proto = parts[1];
										}
										else
										{
											openVPNConfiguration.Protocol = parts[1];
										}
										break;
									case "remote":
										// A remote line with no port defaults to 1194. Outside a
										// block each remote line adds its own entry, so "remote a"
										// followed by "remote b 443" yields two entries with ports
										// 1194 and 443.
										int port = 1194;
										if (parts.Length > 2)
										{
											port = Convert.ToInt32(parts[2]);
										}
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].Host = parts[1];
											openVPNConfiguration.HostConfigurations[connectionIndex].Port = port;
										}
										else
										{
											openVPNConfiguration.HostConfigurations.Add(new OpenVPNConnection(parts[1], port));
										}
										break;
									case "socks-proxy":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].SocksProxyHost = parts[1];
											openVPNConfiguration.HostConfigurations[connectionIndex].SocksProxyHostPort = Convert.ToInt32(parts[2]);
										}
										else
										{
											openVPNConfiguration.SocksProxy = parts[1];
											openVPNConfiguration.SocksProxyPort = parts[2];
										}
										break;
									case "socks-proxy-retry":
										if (inConnectionBlock)
										{
											openVPNConfiguration.HostConfigurations[connectionIndex].SocksProxyRetry = true;
										}
										else
										{
											openVPNConfiguration.SocksProxyRetry = true;
										}
										break;
									case "auth-retry":
										if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.AuthRetry = parts[1];
										}
										break;
									case "auth-user-pass":
										openVPNConfiguration.AuthUserPass = true;
										break;
									case "ca":
										openVPNConfiguration.CAFileName = parts[1];
										// A second character of ':' is taken as a drive-letter
										// path and read as written, for example "C:\keys\ca.crt".
										// Otherwise a name like "ca.crt" is read from the .ovpn
										// file's folder. The name is stored as written, and Export
										// strips it later.
										if (parts[1].Substring(1, 1) == ":")
										{
											openVPNConfiguration.CAFileData = File.ReadAllBytes(parts[1]);
										}
										else if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.CAFileData = File.ReadAllBytes(System.IO.Path.Combine(fileInfo.DirectoryName, parts[1]));
										}
										break;
									case "cert":
										openVPNConfiguration.CertFileName = parts[1];
										if (parts[1].Substring(1, 1) == ":")
										{
											openVPNConfiguration.CertFileData = File.ReadAllBytes(parts[1]);
										}
										else if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.CertFileData = File.ReadAllBytes(System.IO.Path.Combine(fileInfo.DirectoryName, parts[1]));
										}
										break;
									case "client":
										break;
									case "cipher":
										openVPNConfiguration.Cipher = parts[1];
										break;
									case "comp-lzo":
										openVPNConfiguration.CompLZO = true;
										break;
									case "dev":
										openVPNConfiguration.Device = parts[1];
										break;
									case "dev-node":
										openVPNConfiguration.DeviceNode = parts[1];
										break;
									case "explicit-exit-notify":
										openVPNConfiguration.ExplicitExitNotify = true;
										break;
									case "key":
										openVPNConfiguration.KeyFileName = parts[1];
										if (parts[1].Substring(1, 1) == ":")
										{
											openVPNConfiguration.KeyFileData = File.ReadAllBytes(parts[1]);
										}
										else if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.KeyFileData = File.ReadAllBytes(System.IO.Path.Combine(fileInfo.DirectoryName, parts[1]));
										}
										break;
									case "mute":
										openVPNConfiguration.Mute = Convert.ToInt32(parts[1]);
										break;
									case "mute-replay-warnings":
										openVPNConfiguration.MuteReplayWarnings = true;
										break;
									case "ns-cert-type":
										openVPNConfiguration.NSCertType = true;
										break;
									case "persist-key":
										openVPNConfiguration.PersistKey = true;
										break;
									case "persist-tun":
										openVPNConfiguration.PersistTun = true;
										break;
									case "pkcs12":
										openVPNConfiguration.PKCS12FileName = parts[1];
										if (parts[1].Substring(1, 1) == ":")
										{
											openVPNConfiguration.PKCS12FileData = File.ReadAllBytes(parts[1]);
										}
										else if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.PKCS12FileData = File.ReadAllBytes(System.IO.Path.Combine(fileInfo.DirectoryName, parts[1]));
										}
										// Seeing a pkcs12 line switches UsePKCS12 on, so a later
										// Export writes the bundle instead of ca, cert and key.
										openVPNConfiguration.UsePKCS12 = true;
										break;
									case "remote-random":
										openVPNConfiguration.RemoteRandom = true;
										break;
									case "resolv-retry":
										openVPNConfiguration.ResolveRetry = parts[1];
										break;
									case "tls-auth":
										openVPNConfiguration.TLSKey = parts[1];
										if (parts[1].Substring(1, 1) == ":")
										{
											openVPNConfiguration.TLSKeyFile = File.ReadAllBytes(parts[1]);
										}
										else if (!string.IsNullOrEmpty(parts[1]))
										{
											openVPNConfiguration.TLSKeyFile = File.ReadAllBytes(System.IO.Path.Combine(fileInfo.DirectoryName, parts[1]));
										}
										// The optional third token is the key direction that
										// Export writes back when it is 0 or 1.
										if (parts.Length > 2)
										{
											openVPNConfiguration.TLSType = Convert.ToInt32(parts[2]);
										}
										else
										{
											openVPNConfiguration.TLSType = 2; // no key direction: Export writes the line back without one
										}
										break;
									case "verb":
										openVPNConfiguration.Verb = Convert.ToInt32(parts[1]);
										break;
									// Unrecognised directives outside blocks are kept whole, with
									// whitespace collapsed, and Export re-emits them at the end.
									// Unrecognised lines inside a block are dropped.
									default:
										if (!inConnectionBlock)
										{
											openVPNConfiguration.AdditionalParameters.Add(line);
										}
										break;
								}
							}
						}
					}
				}
				// The name comes from the first host, or from the file path when no remote or
				// block was found. It can be null only when the first entry came from a
				// <connection> block that had no remote line, because a remote line always sets
				// Host.
				if (openVPNConfiguration.HostConfigurations.Count > 0)
				{
					openVPNConfiguration.Name = openVPNConfiguration.HostConfigurations[0].Host;
				}
				else
				{
					openVPNConfiguration.Name = readFile;
				}
				if (openVPNConfiguration.Name == null)
				{
					UIService.ShowErrorMessage(OpenVPNResources.ImportFailedVerifyThatAtLeastOneRemoteLineExistsInTheFileAndTryAgain, false);
					streamReader.Close();
					return null;
				}
				UIService.ShowMessage(OpenVPNResources.ImportSuccessful);
				streamReader.Close();
				return openVPNConfiguration;
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(OpenVPNResources.ImportFailedPleaseReportThisErrorToUs, false);
				streamReader.Close();
				UIService.ShowErrorMessage(ex.ToString(), false);
			}
			return null;
		}

		/// <summary>
		/// Turns null into an empty string and removes every character that
		/// Path.GetInvalidFileNameChars reports. Directory separators are among those characters,
		/// so the result is a bare file name. An empty result makes Export's IsNullOrEmpty checks
		/// skip that file.
		/// </summary>
		public static string RemoveIllegalPathCharacters(string path)
		{
			if (path == null)
			{
				path = string.Empty;
			}
			foreach (char c in System.IO.Path.GetInvalidFileNameChars())
			{
				path = path.Replace(c.ToString(), string.Empty);
			}
			return path;
		}

		public static void SendCredentials(OpenVPNConfiguration configuration, OpenVPNCredentialsParameters parameters)
		{
		}

		/// <summary>
		/// Splits a normalised line on single spaces while keeping quoted text as one token. Spaces
		/// inside quotes become '?' temporarily; then each token has '?' turned back into a space
		/// and its quotes removed. For example, ca "my ca.crt" gives ["ca", "my ca.crt"].
		/// </summary>
		private static string[] SplitOvpnLine(string line)
		{
			bool insideQuotes = false;
			string result = string.Empty;
			foreach (char c in line)
			{
				if (c == '"')
				{
					// The toggle runs before the space check, so a space right after an opening
					// quote is already treated as quoted and a space right after a closing quote
					// is not.
					insideQuotes = !insideQuotes;
				}
				if (insideQuotes && c == ' ')
				{
					result += "?";
				}
				else
				{
					result += c.ToString();
				}
			}
			// StringSplitOptions.None keeps empty tokens; after whitespace collapsing, an empty
			// token arises only from an empty quoted argument such as "".
			string[] parts = result.Split(new char[]
			{
				' '
			}, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Replace('?', ' ').Replace("\"", string.Empty);
			}
			return parts;
		}
	}
}
