using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	partial class TemplateOptionsView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
