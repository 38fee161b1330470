using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class MenuJobTests
	{
		[Fact]
		public void CopyPasswordPutsTheEntrysPasswordOnThePasteboard()
		{
			ProgramServices.Register();
			var entry = new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.SSHShell };
			entry.Terminal.Host = "db01.example";
			entry.Terminal.Username = "admin";
			entry.Terminal.Password = "s3cret";

			ActionManager.CopyPassword(entry);

			Assert.Equal("s3cret", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
		}
	}
}
