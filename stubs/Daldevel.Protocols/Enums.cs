// Stands in for Daldevel.Protocols' enumerations: completion codes, log kinds, proxies, host key and certificate answers.
namespace Daldevel.Protocols
{
	// How a connection, a command or a transfer ended. Success and Ok are the same; Aborted means the user ended it.
	public enum CompletionCode
	{
		Success = 0,
		Ok = Success,
		Aborted = 1,
		UserByPassDuringConnection = Aborted,
		ConnectionFailed = 2,
		HostNotFound = 3,
		AuthenticationFailed = 4,
		ServerKeyRejected = 5,
		CertificateRejected = 6,
		ProxyFailed = 7,
		ConnectionLost = 8,
		Timeout = 9,
		FileNotFound = 10,
		AccessDenied = 11,
		ProtocolError = 12,
		NotSupported = 13,
		Ignored = 14,
		Failed = 15,
	}

	public enum LogType
	{
		Info = 0,
		Error = 1,
		Warning = 2,
		Verbose = 3,
		Data = 4,
	}

	// Levels for VerboseLevel: a message is logged when its level is at most the client's VerboseLevel.
	public enum LogLevel : short
	{
		None = 0,
		Error = 1,
		Normal = 2,
		Verbose = 3,
		Debug = 4,
	}

	public enum ConsoleLogLevel : short
	{
		None = 0,
		Error = 1,
		Info = 2,
		Verbose = 3,
		Debug = 4,
	}

	// One enum for every client; the names the callers use for the same kind are aliases.
	public enum ProxyType
	{
		None = 0,
		NONE = None,
		Http = 1,
		HTTP = Http,
		Connect = Http,
		Http10 = 2,
		HttpDigest = 3,
		Socks4 = 4,
		SOCKS4 = Socks4,
		Socks4a = 5,
		Socks5 = 6,
		SOCKS5 = Socks5,
		SSH = 7,
	}

	// Where the proxy resolves the target's name.
	public enum ProxyResolveHint
	{
		Default = 0,
		Local = 1,
		Remote = 2,
	}

	public enum NetworkFamilyHint
	{
		Default = 0,
		IPv4 = 1,
		IPv6 = 2,
	}

	public enum SSHTerminalColor
	{
		Black = 0,
		Red = 1,
		Green = 2,
		Yellow = 3,
		Blue = 4,
		Magenta = 5,
		Cyan = 6,
		White = 7,
		BrightBlack = 8,
		BrightRed = 9,
		BrightGreen = 10,
		BrightYellow = 11,
		BrightBlue = 12,
		BrightMagenta = 13,
		BrightCyan = 14,
		BrightWhite = 15,
	}

	// Why the server's key is shown to the user.
	public enum SshServerAuthenticationCode
	{
		NewServer = 0,
		KeyMismatch = 1,
	}

	// The user's answer about a server key: refuse, accept once, or accept and remember.
	public enum SshServerAuthenticationResponse
	{
		Close = 0,
		Disable = Close,
		DenyOnce = Close,
		Accept = 1,
		AllowOneTime = Accept,
		Allow = Accept,
		AcceptAndSave = 2,
		SaveKeyAllow = AcceptAndSave,
	}

	public enum SslCertificateVerifyCode
	{
		Untrusted = 0,
		NameMismatch = 1,
		Invalid = 2,
	}

	public enum SslCertificateVerifyResponse
	{
		Disable = 0,
		AllowOneTime = 1,
		Allow = 2,
	}

	public enum FileExistsResponse
	{
		Ignore = 0,
		Overwrite = 1,
		OverwriteAll = 2,
	}

	public enum TransferMode
	{
		Binary = 0,
		Ascii = 1,
	}

	// The kind of command a result is about.
	public enum ResultType
	{
		Connect = 0,
		List = 1,
		Download = 2,
		Upload = 3,
		Rename = 4,
		Delete = 5,
		MakeDirectory = 6,
	}
}
