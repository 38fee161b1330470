namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public class OptionVariableModel : ObservableModel
	{
		public OptionVariableModel(VariableOption variableOption)
		{
			this.VariableOption = variableOption ?? new VariableOption();
		}

		public VariableOption VariableOption { get; private set; }

		[Export("Name")]
		public string Name
		{
			get { return this.VariableOption.Name ?? string.Empty; }
			set { this.Change(nameof(this.Name), () => this.VariableOption.Name = value); }
		}

		[Export("Value")]
		public string Value
		{
			get { return this.VariableOption.Value ?? string.Empty; }
			set { this.Change(nameof(this.Value), () => this.VariableOption.Value = value); }
		}
	}
}
