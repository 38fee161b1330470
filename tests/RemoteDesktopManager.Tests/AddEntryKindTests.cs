using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// The kinds of entries the user adds from the entry menu, and the values typed in their editors, kept.
	public class AddEntryKindTests : ProgramStateTest
	{
		// The FTP, Apple Remote Desktop and Jump Desktop editors: the password typed in the password field and the port
		// typed in the port field are saved.
		[Fact]
		public void PasswordAndPortTypedAreSaved()
		{
			string Saved<T>(Connection entry, Func<Connection, string> value) where T : BaseSettingsViewController => value(EditorTests.Edit<T>(entry, editor =>
			{
				Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = "pw1";
				OverrideEditorTests.TypePort(editor.View, 2200);
			}));
			Assert.Equal("pw1:2200", Saved<FtpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.FTP, FTP = { Host = "ftp01" } }, c => c.FTP.Password + ":" + c.FTP.Port));
			Assert.Equal("pw1:2200", Saved<AppleRemoteDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.AppleRemoteDesktop, VNC = { Host = "mac01" } }, c => c.VNC.Password + ":" + c.VNC.Port));
			Assert.Equal("pw1:2200", Saved<JumpDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.JumpDesktop, JumpDesktop = { Host = "jd01" } }, c => c.JumpDesktop.Password + ":" + c.JumpDesktop.Port));
		}
	}
}
