namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class CustomSecurity
	{
		public bool AllowDragAndDrop { get; set; }

		public bool CanExport { get; set; }

		public bool CanImport { get; set; }

		public bool CanViewDetails { get; set; }

		public bool CanViewInformations { get; set; }

		public string[] CustomRoles { get; set; } = new string[0];

		public string[] DenyAdd { get; set; } = new string[0];

		public string[] DenyDelete { get; set; } = new string[0];

		public string[] DenyEdit { get; set; } = new string[0];
	}
}
