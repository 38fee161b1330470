namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class AttachmentItemModel : ObservableModel
	{
		public AttachmentItemModel(AttachmentItem attachmentItem)
		{
			this.AttachmentItem = attachmentItem ?? new AttachmentItem();
		}

		public AttachmentItem AttachmentItem { get; private set; }

		[Export("CreationDateTime")]
		public NSDate CreationDateTime
		{
			get { return this.AttachmentItem.CreationDateTime.ToNSDate(); }
		}

		[Export("CreatedBy")]
		public string CreatedBy
		{
			get { return this.AttachmentItem.CreatedBy ?? string.Empty; }
		}
	}
}
