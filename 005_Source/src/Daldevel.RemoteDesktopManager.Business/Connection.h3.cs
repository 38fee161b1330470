// The template an entry was made from.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		/// <summary>The ID of the template the entry was created from; empty when it was not.</summary>
		public string TemplateSourceID { get; set; } = string.Empty;
	}
}
