// Stands in for KoenZomers.OneDrive.Api's OneDriveFolderFacet: present on an item that is a folder.
namespace KoenZomers.OneDrive.Api.Entities
{
	public class OneDriveFolderFacet
	{
	}
}
