// Stands in for Rebex (a paid library, not used here): the keyboard-interactive authentication request types.
using System;
using System.Collections.ObjectModel;

namespace Rebex.Net
{
	public class SshAuthenticationRequestItem
	{
		public SshAuthenticationRequestItem(string prompt, bool isSecret)
		{
			Prompt = prompt;
			IsSecret = isSecret;
		}

		public string Prompt { get; private set; }

		// Whether the answer is hidden when typed.
		public bool IsSecret { get; private set; }

		public string Response { get; set; }
	}

	public class SshAuthenticationRequestItemCollection : Collection<SshAuthenticationRequestItem>
	{
	}

	public class SshAuthenticationRequestEventArgs : EventArgs
	{
		public SshAuthenticationRequestEventArgs(string instructions)
		{
			Instructions = instructions;
			Items = new SshAuthenticationRequestItemCollection();
		}

		public string Instructions { get; private set; }

		public SshAuthenticationRequestItemCollection Items { get; private set; }

		// Set to stop the authentication.
		public bool Cancel { get; set; }
	}
}
