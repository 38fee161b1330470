using AppKit;
using Foundation;

namespace Client
{
	[Register("StandardListItem")]
	public class StandardListItem : NSObject
	{
		public StandardListItem(string text, NSImage image)
		{
			Text = text ?? string.Empty;
			Image = image;
		}

		[Export("Text")]
		public string Text { get; set; }

		[Export("Image")]
		public NSImage Image { get; set; }

		/// <summary>What the item stands for (an index, a key).</summary>
		public object Tag { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
