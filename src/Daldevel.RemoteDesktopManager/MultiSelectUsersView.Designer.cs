using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("MultiSelectUsersView")]
	public partial class MultiSelectUsersView
	{
	}
}
