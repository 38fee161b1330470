using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// Edit chosen on the entry menu of a proxy tunnel VPN entry and of a credit card: the values typed in the type's
	// editor are saved.
	public class VpnCardEditorTests : ProgramStateTest
	{
		// A part the editor holds: a control of its nib (an outlet) or a page.
		static TPart Part<TPart>(object editor, string name)
		{
			const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			return (TPart)(editor.GetType().GetProperty(name, own)?.GetValue(editor) ?? editor.GetType().GetField(name, own).GetValue(editor));
		}

		// The VPN editor's tunnel page edits the entry: the remote port typed there is saved with the tunnel, and with a
		// dynamic port ticked no local port is asked for.
		[Fact]
		public void ProxyTunnelVpnEditorSavesTheTypedPort()
		{
			var saved = EditorTests.Edit<ProxyTunnelVPNSettingsViewController>(new Connection { ConnectionType = ConnectionType.VPN, VPN = { Application = VPNApplication.ProxyTunnel }, ProxyTunnel = { ProxyHost = "proxy01.example", LocalHost = "127.0.0.1", Host = "rdp01.example" } }, editor =>
			{
				Descendants(editor.View).OfType<NSButton>().First(b => b.Title == UIResources.lblUseDynamicPort).PerformClick(null);
				OverrideEditorTests.TypePort(editor.View, 3390, 2);
			});

			Assert.Equal("rdp01.example:3390 True", saved.ProxyTunnel.Host + ":" + saved.ProxyTunnel.Port + " " + saved.VPN.UseDynamicPort);
		}

		// The card number, expiration month, verified-by, secure code, password and valid-from month/year typed in their
		// fields are saved (valid-from as the entry's date); the expiration year not typed is kept.
		[Fact]
		public void CreditCardEditorSavesTheTypedNumber()
		{
			var card = new Connection { ConnectionType = ConnectionType.DataEntry, DataEntry = { CreditCardOwner = "Ada Byron", CreditCardExpirationYear = "2030" } };
			card.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.CreditCard });

			var saved = EditorTests.Edit<CreditCardDataEntrySettingsViewController>(card, editor =>
			{
				foreach (var (field, text) in new[] { ("pvCardNumber", "4111111111111111"), ("pvExpirationMonth", "07"), ("pvVerifiedBy", "Visa"), ("pvSecureCode", "SC7"), ("pvPassword", "pw8"), ("pvValidFromMonth", "03"), ("pvValidFromYear", "2024") })
					Part<global::Client.Controls.RDMPasswordView>(editor, field).TextField.StringValue = text;
			});

			var data = saved.DataEntry;
			Assert.Equal("Ada Byron 4111111111111111 07/2030 Visa SC7 pw8 2024-03-01", $"{data.CreditCardOwner} {data.CreditCardNumber} {data.CreditCardExpirationMonth}/{data.CreditCardExpirationYear} {data.CreditCardVerifiedBy} {data.CreditCardSecureCode} {data.CreditCardPassword} {data.CreditCardValidFromDate:yyyy-MM-dd}");
		}
	}
}
