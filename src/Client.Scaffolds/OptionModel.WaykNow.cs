namespace Client.Scaffolds
{
	using Foundation;

	public partial class OptionModel
	{
		// The levels of the Wayk log, from quietest to most verbose: their number is the option's value.
		private static readonly string[] WaykLogLevelNames = { "Off", "Fatal", "Error", "Warning", "Info", "Debug", "Trace" };

		[Export("DefaultFriendlyName")]
		public string DefaultFriendlyName
		{
			get { return this.Options.DefaultFriendlyName; }
			set { this.Change("DefaultFriendlyName", () => this.Options.DefaultFriendlyName = value); }
		}

		[Export("WaykNowLogPath")]
		public string WaykNowLogPath
		{
			get { return this.Options.WaykNowLogPath; }
			set { this.Change("WaykNowLogPath", () => this.Options.WaykNowLogPath = value); }
		}

		[Export("WaykNowLogFilter")]
		public string WaykNowLogFilter
		{
			get { return this.Options.WaykNowLogFilter; }
			set { this.Change("WaykNowLogFilter", () => this.Options.WaykNowLogFilter = value); }
		}

		/// <summary>The level names, in the order of their values (the content of the level pop-up button).</summary>
		[Export("LogLevels")]
		public NSArray LogLevels
		{
			get { return NSArray.FromStrings(WaykLogLevelNames); }
		}

		/// <summary>The name of the level of the Wayk log (its value is the level's index).</summary>
		[Export("WaykNowLogLevel")]
		public string WaykNowLogLevel
		{
			get
			{
				var level = this.Options.WaykNowLogLevel;
				return level >= 0 && level < WaykLogLevelNames.Length ? WaykLogLevelNames[level] : WaykLogLevelNames[0];
			}
			set
			{
				var level = System.Array.IndexOf(WaykLogLevelNames, value);
				if (level >= 0)
				{
					this.Change("WaykNowLogLevel", () => this.Options.WaykNowLogLevel = level);
				}
			}
		}
	}
}
