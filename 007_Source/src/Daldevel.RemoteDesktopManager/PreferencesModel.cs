// PreferencesModel: the user's options as the pages of the options window bind to them. Each page's keys are in the
// part of this class beside it (PreferencesModel.<page>.cs).
using System.Linq;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PreferencesModel : ObservableModel
	{
		public PreferencesModel(Options options)
		{
			Option = options ?? new Options();
		}

		/// <summary>The options edited.</summary>
		[Export("Option")]
		public Options Option { get; private set; }

		#region RDP sessions

		/// <summary>The keyboard layout given to RDP sessions whose entry names none.</summary>
		[Export("RDPKeyboardLayout")]
		public string RDPKeyboardLayout
		{
			get { return Option.RDPKeyboardLayout; }
			set { Change("RDPKeyboardLayout", () => Option.RDPKeyboardLayout = value); }
		}

		/// <summary>The shortcuts of the Mac mapped to other ones in RDP sessions.</summary>
		[Export("MappedShortcutModels")]
		public MappedShortcutModel[] MappedShortcutModels
		{
			get { return (Option.RDPMappedShortcutsArray ?? new Business.MappedShortcut[0]).Select(s => new MappedShortcutModel(s)).ToArray(); }
			set
			{
				Change("MappedShortcutModels", () => Option.RDPMappedShortcutsArray = (value ?? new MappedShortcutModel[0])
					.Where(m => m != null)
					.Select(m => m.MappedShortcut)
					.ToArray());
			}
		}

		#endregion
	}
}
