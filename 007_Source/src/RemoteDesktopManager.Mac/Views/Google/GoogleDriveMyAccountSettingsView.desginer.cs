using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("GoogleDriveMyAccountSettingsView")]
	partial class GoogleDriveMyAccountSettingsView
	{
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
