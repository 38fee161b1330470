namespace Daldevel.RemoteDesktopManager
{
	public class ImageColumnBinding : ColumnBinding
	{
		/// <summary>The row holds an entry ID: the column shows that entry's icon.</summary>
		public bool FromConnectionID { get; set; }
	}
}
