using System;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class DialogTests
	{
		static DialogResult RunAsUser(BaseViewController controller, Action<BaseViewController> user)
		{
			EventHandler<ModalEventArgs> handler = (sender, e) => user(controller);
			NSApplication.ModalShown += handler;
			try
			{
				return DialogHelper.RunSheetForController(controller);
			}
			finally
			{
				NSApplication.ModalShown -= handler;
			}
		}

		[Fact]
		public void PasswordPromptReturnsWhatTheUserTyped()
		{
			var prompt = new CyberArkAimEnterPasswordViewController();

			var result = RunAsUser(prompt, c =>
			{
				prompt.Password = "Pa55word";
				c.DialogHost.OKButton.PerformClick(c.DialogHost.OKButton);
			});

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("Pa55word", prompt.Password);
		}

		[Fact]
		public void DialogLeftAloneEndsAsCancel()
		{
			var prompt = new CyberArkAimEnterPasswordViewController();

			Assert.Equal(DialogResult.Cancel, RunAsUser(prompt, c => { }));
		}
	}
}
