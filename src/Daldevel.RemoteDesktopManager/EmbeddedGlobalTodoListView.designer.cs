using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedGlobalTodoListView")]
	public partial class EmbeddedGlobalTodoListView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
