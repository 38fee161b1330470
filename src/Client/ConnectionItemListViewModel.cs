namespace Client
{
	public class ConnectionItemListViewModel
	{
		public bool AddOnly { get; set; }

		public bool CanLoadContactTypes { get; set; } = true;

		public bool CanLoadCredentialTypes { get; set; } = true;

		public bool CanLoadDataEntryTemplates { get; set; } = true;

		public bool CanLoadDataEntryTypes { get; set; } = true;

		public bool CanLoadDocumentTypes { get; set; } = true;

		public bool CanLoadGroupTypes { get; set; } = true;

		public bool CanLoadImportTypes { get; set; } = true;

		public bool CanLoadSessionScriptToolTypes { get; set; } = true;

		public bool CanLoadSessionTypes { get; set; } = true;

		public bool CanLoadSyncTypes { get; set; } = true;

		public bool CanLoadTemplates { get; set; } = true;

		public bool CanLoadVPNTypes { get; set; } = true;

		public bool CanShowGeneral { get; set; } = true;

		public bool ImportOnly { get; set; }

		public bool IsChild { get; set; }
	}
}
