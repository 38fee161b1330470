// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SecurityManagementRepositoriesTabView")]
	partial class SecurityManagementRepositoriesTabView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
