using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class GeneralDocumentSettingsViewController
	{
		/// <summary>The nib's file name fields of each storage.</summary>
		public override void LoadView()
		{
			base.LoadView();

			txtFileNameEmbedded.PlaceholderString = UIResources.lblEmbedded;
			txtFileNameLocalShortcut.PlaceholderString = UIResources.lblLocalFile;
			txtUrl.PlaceholderString = UIResources.lblUrl;
		}
	}
}
