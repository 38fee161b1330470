namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		/// <summary>The ID of the template the entry was created from; empty when it was not.</summary>
		public string TemplateSourceID { get; set; } = string.Empty;

		/// <summary>The credentials a custom data source gave with the entry; null for the others.</summary>
		public ExportedCredentials ExportedCredentials { get; set; }
	}
}
