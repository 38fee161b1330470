namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class OptionModel : ObservableModel
	{
		public OptionModel(Options options)
		{
			this.Options = options ?? new Options();
		}

		public Options Options { get; private set; }

		[Export("PortGeneratorBoundaries")]
		public bool PortGeneratorBoundaries
		{
			get { return this.Options.PortGeneratorBoundaries; }
			set { this.Change("PortGeneratorBoundaries", () => this.Options.PortGeneratorBoundaries = value); }
		}

		[Export("PortGeneratorFromValue")]
		public int PortGeneratorFromValue
		{
			get { return this.Options.PortGeneratorFrom; }
			set { this.Change("PortGeneratorFromValue", () => this.Options.PortGeneratorFrom = value); }
		}

		[Export("PortGeneratorToValue")]
		public int PortGeneratorToValue
		{
			get { return this.Options.PortGeneratorTo; }
			set { this.Change("PortGeneratorToValue", () => this.Options.PortGeneratorTo = value); }
		}

		[Export("PortGeneratorIncludeWellKnownPorts")]
		public bool PortGeneratorIncludeWellKnownPorts
		{
			get { return this.Options.PortGeneratorIncludeWellKnownPorts; }
			set { this.Change("PortGeneratorIncludeWellKnownPorts", () => this.Options.PortGeneratorIncludeWellKnownPorts = value); }
		}

		[Export("PortGeneratorIncludeRegisteredPorts")]
		public bool PortGeneratorIncludeRegisteredPorts
		{
			get { return this.Options.PortGeneratorIncludeRegisteredPorts; }
			set { this.Change("PortGeneratorIncludeRegisteredPorts", () => this.Options.PortGeneratorIncludeRegisteredPorts = value); }
		}

		[Export("PortGeneratorIncludePortsUsedInSessions")]
		public bool PortGeneratorIncludePortsUsedInSessions
		{
			get { return this.Options.PortGeneratorIncludePortsUsedInSessions; }
			set { this.Change("PortGeneratorIncludePortsUsedInSessions", () => this.Options.PortGeneratorIncludePortsUsedInSessions = value); }
		}
	}
}
