namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class DataSourceVariableModel : ObservableModel
	{
		public DataSourceVariableModel(DataSourceVariable dataSourceVariable)
		{
			this.DataSourceVariable = dataSourceVariable ?? new DataSourceVariable();
		}

		public DataSourceVariable DataSourceVariable { get; private set; }

		[Export("Name")]
		public string Name
		{
			get { return this.DataSourceVariable.Name ?? string.Empty; }
			set { this.Change(nameof(this.Name), () => this.DataSourceVariable.Name = value); }
		}

		[Export("DataSourceVariableDescription")]
		public string DataSourceVariableDescription
		{
			get { return this.DataSourceVariable.Description ?? string.Empty; }
			set { this.Change(nameof(this.DataSourceVariableDescription), () => this.DataSourceVariable.Description = value); }
		}

		[Export("Value")]
		public string Value
		{
			get { return this.DataSourceVariable.Value ?? string.Empty; }
			set { this.Change(nameof(this.Value), () => this.DataSourceVariable.Value = value); }
		}
	}
}
