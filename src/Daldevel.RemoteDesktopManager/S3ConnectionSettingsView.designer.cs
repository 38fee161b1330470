#pragma warning disable 1591

namespace Daldevel.RemoteDesktopManager
{
	partial class S3ConnectionSettingsView
	{
		
		void ReleaseDesignerOutlets()
		{

		}
	}
}
#pragma warning restore 1591
