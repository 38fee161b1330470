namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class Options
	{
		/// <summary>The ports are drawn between PortGeneratorFrom and PortGeneratorTo, not over the whole range.</summary>
		public bool PortGeneratorBoundaries { get; set; }

		public int PortGeneratorFrom { get; set; } = 1024;

		public int PortGeneratorTo { get; set; } = PortManager.LastPort;

		/// <summary>The well-known ports (0 to 1023) may be drawn.</summary>
		public bool PortGeneratorIncludeWellKnownPorts { get; set; }

		/// <summary>The registered ports (1024 to 49151) may be drawn.</summary>
		public bool PortGeneratorIncludeRegisteredPorts { get; set; } = true;

		/// <summary>The ports the entries already use may be drawn.</summary>
		public bool PortGeneratorIncludePortsUsedInSessions { get; set; }
	}
}
