using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PortForwardMode
	{
		Local = 0,
		Reverse = 1,
		Remote = Reverse,
		Dynamic = 2,
	}

	[Serializable]
	public class PortForward
	{
		public PortForwardMode Mode { get; set; }

		public string Source { get; set; } = string.Empty;

		public int SourcePort { get; set; }

		public string Destination { get; set; } = string.Empty;

		public int DestinationPort { get; set; }

		public PortForward Clone()
		{
			return (PortForward)MemberwiseClone();
		}
	}
}
