// Key-value-observable wrapper of an attachment of an entry (a saved inventory of the inventory history), for lists.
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
