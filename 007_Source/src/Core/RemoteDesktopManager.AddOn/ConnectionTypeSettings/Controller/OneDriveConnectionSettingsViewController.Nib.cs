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
