using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BatchEditGeneralViewController
	{
		/// <summary>The nib's outline of the sections, showing the nodes its tree controller makes of sectionsModel.</summary>
		public override void LoadView()
		{
			base.LoadView();

			tcSections.ChildrenKeyPath = "ChildNodes";
			tcSections.LeafKeyPath = "IsLeaf";
			tcSections.Bind("content", this, "sectionsModel.ContentArray", ObjectHelper.NSDictionaryEmpty);
			ovSections.Bind("content", tcSections, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovSections.Bind("selectionIndexPaths", tcSections, "selectionIndexPaths", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
