using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// Entries of other connector families opened as the program opens an entry (ConnectionManager.OpenConnection).
	public class ConnectorTests
	{
		// Runs the program's main-thread queue here while `user` acts from another thread, as a user would.
		static void RunAsUser(Action user)
		{
			ProgramServices.Register();
			ExceptionDispatchInfo error = null;
			var thread = new Thread(() =>
			{
				try { user(); }
				catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
				finally { MainThreadQueue.Stop(); }
			});
			MainThreadQueue.BeginInvoke(thread.Start);
			MainThreadQueue.Run();
			thread.Join();
			error?.Throw();
		}

		static NSView Find(NSView view, Func<NSView, bool> match)
		{
			if (match(view))
				return view;
			return (view.Subviews ?? new NSView[0]).Concat(view is NSScrollView scroll && scroll.DocumentView != null ? new[] { scroll.DocumentView } : new NSView[0])
				.Select(v => Find(v, match)).FirstOrDefault(v => v != null);
		}

		// A text document whose text is embedded in the entry opens in a tab: its view shows the text.
		[Fact]
		public void TextDocumentEntryShowsItsTextInATab()
		{
			RunAsUser(() =>
			{
				const string text = "line one\nline two: ünïcode";
				var entry = new Connection
				{
					ID = Guid.NewGuid(),
					Name = "notes",
					ConnectionType = ConnectionType.Document,
					Document = new DocumentConnection { DocumentType = DocumentConnectionType.TextPlain, Data = Encoding.UTF8.GetBytes(text) },
				};

				string shown = null;
				MainThreadQueue.Invoke(() =>
				{
					var result = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded));
					var controller = Assert.IsType<EmbeddedTextViewController>(EmbeddedViewManager.GetEmbeddedView(result));
					var textView = (NSTextView)Find(controller.View, v => v is NSTextView);
					shown = textView.Value;
					EmbeddedViewManager.Close(result.EmbeddedContainer);
				});

				Assert.Equal(text, shown);
			});
		}

		// An SSH entry opened outside the program (Putty type, SSH shell mode, in a new window) hands osascript (here a
		// script first on PATH) the AppleScript its connector builds, which runs ssh on the entry's user, host and port.
		[Fact]
		public void ExternalSshEntryRunsSshThroughOsascript()
		{
			ProgramServices.Register();
			var dir = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var output = Path.Combine(dir, "script");
			var program = Path.Combine(dir, "osascript");
			File.WriteAllText(program, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + output + ".part\" && mv \"" + output + ".part\" \"" + output + "\"\n");
			Process.Start(new ProcessStartInfo("chmod", "+x \"" + program + "\"") { UseShellExecute = false }).WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				var entry = new Connection
				{
					ID = Guid.NewGuid(),
					Name = "ssh02",
					ConnectionType = ConnectionType.Putty,
					SubMode = 2,
					Putty = new PuttyConnection { Host = "server.example", Port = 2222, LoginName = "admin", SshAgentForwardingMac = true },
				};

				var result = ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.NewWindow));

				Assert.NotNull(result);
				for (var i = 0; i < 100 && !File.Exists(output); i++)
				{
					Thread.Sleep(100);
				}
				var script = File.ReadAllText(output);
				// one argument a line (the AppleScript split into words), the last one the shell command that runs ssh
				Assert.EndsWith("do\nshell\nscript\nssh \"admin@server.example -p 2222  -A ; exit; \"\n", script);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}
	}
}
