namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class Options
	{
		/// <summary>The culture name of the language of the program ("fr", "de-DE"); empty for the language of the system.</summary>
		public string Language { get; set; } = string.Empty;

		/// <summary>The widest a tab of the tab bars may grow, in points.</summary>
		public int TabMaxWidth { get; set; } = 280;

		/// <summary>The title of the selected tab is shown in bold.</summary>
		public bool BoldSelectedTab { get; set; }
	}
}
