namespace Client.Scaffolds
{
	using Foundation;

	public partial class GroupDetailsConnectionModel
	{
		[Export("Host")]
		public string Host
		{
			get { return this.GroupDetailsConnection.Host; }
			set { this.Change("Host", () => this.GroupDetailsConnection.Host = value); }
		}

		[Export("Password")]
		public string Password
		{
			get { return this.GroupDetailsConnection.Password; }
			set { this.Change("Password", () => this.GroupDetailsConnection.Password = value); }
		}
	}
}
