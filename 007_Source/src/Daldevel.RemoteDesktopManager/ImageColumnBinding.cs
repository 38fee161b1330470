// A table column that shows an image: the entry type's icon (or the icon of the entry whose ID the row holds).
namespace Daldevel.RemoteDesktopManager
{
	public class ImageColumnBinding : ColumnBinding
	{
		/// <summary>The row holds an entry ID: the column shows that entry's icon.</summary>
		public bool FromConnectionID { get; set; }
	}
}
