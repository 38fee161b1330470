// OneDriveConnectionSettingsViewController: what its nib binds besides the outlets the loader makes: the macro delay
// field (ms) shows the entry's delay and gives back the one the user types.
namespace Daldevel.RemoteDesktopManager
{
	public partial class OneDriveConnectionSettingsViewController
	{
		public override void LoadView()
		{
			base.LoadView();
			txtDelay.Bind("value", ConnectionModel.SkyDrive, "MacroDelay", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
