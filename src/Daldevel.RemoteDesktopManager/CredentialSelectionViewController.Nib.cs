using Client;

namespace Daldevel.RemoteDesktopManager
{
	public partial class CredentialSelectionViewController
	{
		/// <summary>The nib's bindings: the tree of the credentials, the outline showing it with its selection, and the search field.</summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			tcConnections.ChildrenKeyPath = "Children";
			tcConnections.LeafKeyPath = "IsLeaf";
			tcConnections.Bind("content", this, "arrangedObjects.Children", ObjectHelper.NSDictionaryEmpty);
			ovConnections.Bind("content", tcConnections, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovConnections.Bind("selectionIndexPaths", tcConnections, "selectionIndexPaths", ObjectHelper.NSDictionaryEmpty);
			txtSearchCredentials.Bind("value", this, "filter", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
