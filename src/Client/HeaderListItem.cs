using System.Linq;
using Foundation;

namespace Client
{
	[Register("HeaderListItem")]
	public class HeaderListItem : NSObject
	{
		public HeaderListItem(string title, StandardListItem[] items)
		{
			Title = title ?? string.Empty;
			Items = items ?? new StandardListItem[0];
		}

		[Export("Title")]
		public string Title { get; set; }

		public StandardListItem[] Items { get; private set; }

		[Export("Children")]
		public NSArray Children
		{
			get { return NSArray.FromNSObjects(Items.Cast<NSObject>().ToArray()); }
		}

		public override string ToString()
		{
			return Title;
		}
	}
}
