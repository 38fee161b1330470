using System.CodeDom.Compiler;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[GeneratedCodeAttribute("Xcode", "4.5")]
	partial class ConnectionGroupView
	{
		void ReleaseDesignerOutlets()
		{
		}
	}
}
