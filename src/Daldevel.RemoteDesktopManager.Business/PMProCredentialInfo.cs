namespace Daldevel.RemoteDesktopManager.Business
{
	public class PMProCredentialInfo
	{
		public string ResourcesID { get; set; }

		public string ResourcesName { get; set; }

		public string AccountID { get; set; }

		public string AccountName { get; set; }

		/// <summary>The account as the pickers show it: "account" under its resource.</summary>
		public string Name
		{
			get { return AccountName ?? string.Empty; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
