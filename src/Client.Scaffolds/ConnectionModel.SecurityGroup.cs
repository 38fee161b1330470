namespace Client.Scaffolds
{
	using Foundation;

	public partial class ConnectionModel
	{
		private ListItem securityGroup;

		[Export("SecurityGroup")]
		[Export("securityGroup")]
		public ListItem SecurityGroup
		{
			get
			{
				if (this.securityGroup == null)
				{
					this.securityGroup = new ListItem(this.Connection.SecurityGroupName, this.Connection.SecurityGroup.ToString(), 0);
				}

				return this.securityGroup;
			}
			set
			{
				this.Change("SecurityGroup", () => this.securityGroup = value);
			}
		}
	}
}
