using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// Tools > Password generator.
	public class PasswordGeneratorTests : ProgramStateTest
	{
		// The user types the length and unticks every kind of character: Generate says that a kind is needed. He ticks
		// Numeric and generates, then ticks Lower-case in its place and generates again; Copy puts the password shown on
		// the pasteboard.
		[Fact]
		public void GeneratesPasswordsOfTheKindsTickedAndCopiesOne()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var alerts = new List<string>();
			var passwords = new List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
				{
					alerts.Add(e.Alert.MessageText);
					return;
				}
				var fields = Descendants(e.Window.ContentView).OfType<NSTextField>().ToArray();
				fields.Single(f => f.PlaceholderString == Res.lblLength).StringValue = "24";
				foreach (var kind in new[] { Res.lblUseLowerCase, Res.lblUseUpperCase, Res.lblUseNumeric, Res.lblUseSymbol })
					Press(e, kind);
				Press(e, Res.butGenerate);
				Press(e, Res.lblUseNumeric);
				Press(e, Res.butGenerate);
				passwords.Add(fields.Single(f => f.PlaceholderString == Res.lblPassword).StringValue);
				Press(e, Res.lblUseNumeric);
				Press(e, Res.lblUseLowerCase);
				Press(e, Res.butGenerate);
				passwords.Add(fields.Single(f => f.PlaceholderString == Res.lblPassword).StringValue);
				Press(e, Res.butCopy);
				Press(e, Res.butOk);
			};
			var item = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuPasswordGenerator;
			WhileUserAnswers(user, () => item.PerformAction(item));

			Assert.Equal(new[] { MsgResources.ThePasswordMustContainAtLeastOneKindOfCharacter }, alerts);
			Assert.Matches("^[0-9]{24}$", passwords[0]);
			Assert.Matches("^[a-z]{24}$", passwords[1]);
			Assert.Equal(passwords[1], NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
		}
	}
}
