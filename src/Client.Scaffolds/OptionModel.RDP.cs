namespace Client.Scaffolds
{
	using System.Linq;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class OptionModel
	{
		/// <summary>The options edited.</summary>
		[Export("Option")]
		public Options Option
		{
			get { return this.Options; }
		}

		/// <summary>The keyboard layout given to RDP sessions whose entry names none.</summary>
		[Export("RDPKeyboardLayout")]
		public string RDPKeyboardLayout
		{
			get { return this.Options.RDPKeyboardLayout; }
			set { this.Change("RDPKeyboardLayout", () => this.Options.RDPKeyboardLayout = value); }
		}

		/// <summary>The shortcuts of the Mac mapped to other ones in RDP sessions.</summary>
		[Export("MappedShortcutModels")]
		public MappedShortcutModel[] MappedShortcutModels
		{
			get { return (this.Options.RDPMappedShortcutsArray ?? new Daldevel.RemoteDesktopManager.Business.MappedShortcut[0]).Select(s => new MappedShortcutModel(s)).ToArray(); }
			set
			{
				this.Change("MappedShortcutModels", () => this.Options.RDPMappedShortcutsArray = (value ?? new MappedShortcutModel[0])
					.Where(m => m != null)
					.Select(m => m.MappedShortcut)
					.ToArray());
			}
		}
	}
}
