using AppKit;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class PasteboardTests
	{
		[Fact]
		public void PasteOnceDataIsOfferedOneValueAtATime()
		{
			var pasteboard = new ExtendedPasteboard();
			pasteboard.SetPasteOnceClipboardData(new[] { "admin", "s3cret" }, 60);

			Assert.Equal("admin", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
			NSPasteboard.GeneralPasteboard.ClearContents();
			Assert.Null(NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
		}
	}
}
