using Client;

namespace Daldevel.RemoteDesktopManager
{
	public class ProtocolsCommandDetails
	{
		public enum CommandType
		{
			None,
			List,
		}

		public ProtocolsCommandDetails(CommandType nextCommand, string target, string[] sources, bool download)
		{
			NextCommand = nextCommand;
			Target = target;
			Sources = sources ?? new string[0];
			Download = download;
		}

		/// <summary>The command to give once this one is done.</summary>
		public CommandType NextCommand { get; }

		/// <summary>The folder (or, for a rename, the former name) the command targets.</summary>
		public string Target { get; }

		public string[] Sources { get; }

		public bool Download { get; }

		/// <summary>The remote tree node the command acts on (the one renamed), if any.</summary>
		public FtpNode Node { get; set; }
	}
}
