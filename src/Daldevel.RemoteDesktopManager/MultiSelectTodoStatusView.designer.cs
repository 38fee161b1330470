using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("MultiSelectTodoStatusView")]
	public partial class MultiSelectTodoStatusView
	{
	}
}
