using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("BatchActionSelectionView")]
	public partial class BatchActionSelectionView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
