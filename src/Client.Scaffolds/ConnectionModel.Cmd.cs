namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel
	{
		[Export("CommandLineWorkingDirectory")]
		public string CommandLineWorkingDirectory
		{
			get { return this.Connection.CommandLineWorkingDirectory; }
			set { this.Change("CommandLineWorkingDirectory", () => this.Connection.CommandLineWorkingDirectory = value); }
		}

		[Export("CommandLineWaitForApplicationToExit")]
		public bool CommandLineWaitForApplicationToExit
		{
			get { return this.Connection.CommandLineWaitForApplicationToExit; }
			set { this.Change("CommandLineWaitForApplicationToExit", () => this.Connection.CommandLineWaitForApplicationToExit = value); }
		}

		[Export("Cmd")]
		public CmdConnectionModel Cmd
		{
			get
			{
				if (this._cmd == null || this._cmd.CmdConnection != this.Connection.Cmd)
					this._cmd = new CmdConnectionModel(this.Connection.Cmd);
				return this._cmd;
			}
		}

		private CmdConnectionModel _cmd;
	}

	public partial class CmdConnectionModel : ObservableModel
	{
		public CmdConnectionModel(CmdConnection cmdConnection)
		{
			this.CmdConnection = cmdConnection ?? new CmdConnection();
		}

		public CmdConnection CmdConnection { get; private set; }

		[Export("UseDefaultWorkingDirectory")]
		public bool UseDefaultWorkingDirectory
		{
			get { return this.CmdConnection.UseDefaultWorkingDirectory; }
			set { this.Change("UseDefaultWorkingDirectory", () => this.CmdConnection.UseDefaultWorkingDirectory = value); }
		}

		[Export("UseShellExecute")]
		public bool UseShellExecute
		{
			get { return this.CmdConnection.UseShellExecute; }
			set { this.Change("UseShellExecute", () => this.CmdConnection.UseShellExecute = value); }
		}

		[Export("Parameter1DataType")]
		public int Parameter1DataType
		{
			get { return this.CmdConnection.Parameter1DataType; }
			set { this.Change("Parameter1DataType", () => this.CmdConnection.Parameter1DataType = value); }
		}

		[Export("Parameter2DataType")]
		public int Parameter2DataType
		{
			get { return this.CmdConnection.Parameter2DataType; }
			set { this.Change("Parameter2DataType", () => this.CmdConnection.Parameter2DataType = value); }
		}

		[Export("Parameter3DataType")]
		public int Parameter3DataType
		{
			get { return this.CmdConnection.Parameter3DataType; }
			set { this.Change("Parameter3DataType", () => this.CmdConnection.Parameter3DataType = value); }
		}

		[Export("Parameter4DataType")]
		public int Parameter4DataType
		{
			get { return this.CmdConnection.Parameter4DataType; }
			set { this.Change("Parameter4DataType", () => this.CmdConnection.Parameter4DataType = value); }
		}

		[Export("Parameter5DataType")]
		public int Parameter5DataType
		{
			get { return this.CmdConnection.Parameter5DataType; }
			set { this.Change("Parameter5DataType", () => this.CmdConnection.Parameter5DataType = value); }
		}
	}
}
