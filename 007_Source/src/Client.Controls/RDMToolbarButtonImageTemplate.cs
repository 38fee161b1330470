// RDMToolbarButtonImageTemplate: the images a toolbar button of the client shows, as template images.
namespace Client.Controls
{
	public enum RDMToolbarButtonImageTemplate
	{
		None,
		Refresh,
		Search,
	}
}
