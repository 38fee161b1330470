namespace Client.Scaffolds
{
	using System;
	using Foundation;

	public class GroupInfoGrid : ObservableModel
	{
		private bool _canView;
		private bool _canAdd;
		private bool _canEdit;
		private bool _canDelete;

		public Guid ID { get; set; }

		[Export("Name")]
		public string Name { get; set; }

		[Export("CanView")]
		public bool CanView
		{
			get { return _canView; }
			set { this.Change("CanView", () => _canView = value); }
		}

		[Export("CanAdd")]
		public bool CanAdd
		{
			get { return _canAdd; }
			set { this.Change("CanAdd", () => _canAdd = value); }
		}

		[Export("CanEdit")]
		public bool CanEdit
		{
			get { return _canEdit; }
			set { this.Change("CanEdit", () => _canEdit = value); }
		}

		[Export("CanDelete")]
		public bool CanDelete
		{
			get { return _canDelete; }
			set { this.Change("CanDelete", () => _canDelete = value); }
		}
	}
}
