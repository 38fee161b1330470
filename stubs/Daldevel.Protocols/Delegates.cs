// Stands in for Daldevel.Protocols' event signatures, as the view controllers handle them.
using System;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.Protocols
{
	public delegate void LogEventHandler(object sender, LogType type, string message);

	public delegate SecretString NeedPasswordEventHandler(object sender);

	public delegate SshServerAuthenticationResponse SshServerAuthenticationEventHandler(object sender, SshServerAuthenticationCode code, string fingerprint);

	public delegate SslCertificateVerifyResponse SslCertificateVerifyEventHandler(object sender, SslCertificateVerifyCode code, X509Certificate certificate);

	public delegate FileExistsResponse FileExistsEventHandler(object sender, string path);

	public delegate void ProgressEventHandler(object sender, IntPtr id, ulong progress, ulong size);

	// Raised by the terminal control for what the user types: the UTF-8 bytes, their count, and the key's flags.
	public delegate void TerminalSendEventHandler(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode);

	// The result of one command of a file transfer client.
	public interface IDaldevelProtocolsResult
	{
		IntPtr Id { get; }

		CompletionCode Result { get; }

		ResultType DaldevelProtocolsCommandType { get; }
	}
}
