namespace Client.Scaffolds
{
	using Foundation;

	public class DataEntryOtherValueModel : ObservableModel
	{
		private string name = string.Empty;
		private string value = string.Empty;
		private bool isProtected;

		public DataEntryOtherValueModel()
		{
		}

		[Export("Name")]
		public string Name
		{
			get { return this.name; }
			set { this.Change("Name", () => this.name = value); }
		}

		[Export("Value")]
		public string Value
		{
			get { return this.value; }
			set { this.Change("Value", () => this.value = value); }
		}

		[Export("IsProtected")]
		public bool IsProtected
		{
			get { return this.isProtected; }
			set { this.Change("IsProtected", () => this.isProtected = value); }
		}
	}
}
