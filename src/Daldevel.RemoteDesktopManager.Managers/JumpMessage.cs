using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class JumpMessage
	{
		public JumpMessageType Type { get; set; }

		/// <summary>Identifies the request; the agent's answers carry it.</summary>
		public Guid JumpID { get; set; }

		/// <summary>For a jump: the entry to open from the server.</summary>
		public Guid ConnectionID { get; set; }

		public string ConnectionName { get; set; }

		public string Host { get; set; }

		/// <summary>For a jump: the entry whose credentials are used; empty for the entry's own.</summary>
		public Guid CredentialConnectionID { get; set; }

		/// <summary>For a jump: how long the agent waits for the session, in seconds (0: its default).</summary>
		public int TimeOut { get; set; }
	}
}
