namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class PortForwardModel : ObservableModel
	{
		public PortForwardModel(PortForward portForward)
		{
			this.PortForward = portForward ?? new PortForward();
		}

		public PortForward PortForward { get; private set; }

		[Export("Mode")]
		public int Mode
		{
			get { return (int)this.PortForward.Mode; }
			set { this.Change("Mode", () => this.PortForward.Mode = (PortForwardMode)value); }
		}

		[Export("Source")]
		public string Source
		{
			get { return this.PortForward.Source; }
			set { this.Change("Source", () => this.PortForward.Source = value); }
		}

		[Export("SourcePort")]
		public int SourcePort
		{
			get { return this.PortForward.SourcePort; }
			set { this.Change("SourcePort", () => this.PortForward.SourcePort = value); }
		}

		[Export("Destination")]
		public string Destination
		{
			get { return this.PortForward.Destination; }
			set { this.Change("Destination", () => this.PortForward.Destination = value); }
		}

		[Export("DestinationPort")]
		public int DestinationPort
		{
			get { return this.PortForward.DestinationPort; }
			set { this.Change("DestinationPort", () => this.PortForward.DestinationPort = value); }
		}
	}
}
