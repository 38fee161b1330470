using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseSettingsViewController
	{
		private bool _batchEdit;

		/// <summary>The page edits the common settings of several entries (batch edit).</summary>
		[Export("BatchEdit")]
		public bool BatchEdit
		{
			get
			{
				return _batchEdit;
			}
			set
			{
				WillChangeValue("BatchEdit");
				_batchEdit = value;
				DidChangeValue("BatchEdit");
			}
		}
	}
}
