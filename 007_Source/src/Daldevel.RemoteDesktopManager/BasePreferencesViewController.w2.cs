// BasePreferencesViewController: the options model the page edits and binds to.
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BasePreferencesViewController
	{
		private PreferencesModel _model;

		/// <summary>
		/// The options the page edits: the one the options window shares between its pages, else one over the
		/// current options.
		/// </summary>
		[Export("Model")]
		public PreferencesModel Model
		{
			get { return _model ?? (_model = new PreferencesModel(OptionManager.Options)); }
			set
			{
				WillChangeValue("Model");
				_model = value;
				DidChangeValue("Model");
			}
		}
	}
}
