using System;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class DialogHelper
	{
		#region Constants

		private const int FirstButtonReturn = 1000;

		#endregion

		#region Properties

		/// <summary>The window dialogs are shown over when no window is given: the main (or key) window.</summary>
		public static NSWindow Parent
		{
			get
			{
				var application = NSApplication.SharedApplication;
				return application.MainWindow ?? application.KeyWindow;
			}
		}

		/// <summary>The modal session of the non-modal dialog being shown, or 0.</summary>
		public static nint ModalSession { get; private set; }

		#endregion

		#region Dialogs

		/// <summary>Shows the controller as a modal dialog (a sheet of <paramref name="window"/> when given) and returns how it ended.</summary>
		public static DialogResult RunSheetForController(BaseViewController controller, NSWindow window = null)
		{
			if (controller == null)
			{
				throw new ArgumentNullException(nameof(controller));
			}

			var host = new DialogHost(controller);
			try
			{
				return host.Run(window);
			}
			finally
			{
				controller.DialogHost = null;
			}
		}

		/// <summary>Shows the controller as a sheet of <paramref name="window"/> without waiting; <paramref name="closed"/> gets the result.</summary>
		public static void RunNonModalSheetForController(BaseViewController controller, NSWindow window, Action<DialogResult> closed)
		{
			var host = new DialogHost(controller);
			host.Closed += result =>
			{
				controller.DialogHost = null;
				closed?.Invoke(result);
			};

			if (window != null)
			{
				window.BeginSheet(host.Window, response => { });
			}
			else
			{
				host.Window.MakeKeyAndOrderFront(null);
			}
		}

		/// <summary>Shows the controller in its own dialog window without waiting for it.</summary>
		public static void RunSheetForNonModalController(BaseViewController controller)
		{
			RunNonModalSheetForController(controller, null, null);
		}

		/// <summary>Shows the controller (a progress or wait page) in a modal session that runs until the page closes its dialog.</summary>
		public static void ShowForController(BaseViewController controller)
		{
			var application = NSApplication.SharedApplication;
			var host = new DialogHost(controller);
			var session = application.BeginModalSession(host.Window);
			var previous = ModalSession;

			ModalSession = session;
			try
			{
				while (!host.IsClosed && application.RunModalSession(session) == (nint)(long)NSRunResponse.Continues)
				{
				}
			}
			finally
			{
				application.EndModalSession(session);
				ModalSession = previous;
				controller.DialogHost = null;
			}
		}

		#endregion

		#region Alerts

		/// <summary>
		/// An alert with three buttons: the first gives None, the second Cancel, the third OK.
		/// </summary>
		public static DialogResult RunAlert(NSAlertStyle style, string message, string firstButton, string secondButton, string thirdButton)
		{
			switch (RunNSAlert(style, message, null, null, new[] { firstButton, secondButton, thirdButton }))
			{
				case 0:
					return DialogResult.None;
				case 2:
					return DialogResult.OK;
				default:
					return DialogResult.Cancel;
			}
		}

		/// <summary>An alert with the given buttons; returns the index of the button pressed.</summary>
		public static nint RunAlert(NSAlertStyle style, string message, string firstButton, string secondButton, string thirdButton, params string[] otherButtons)
		{
			var buttons = new[] { firstButton, secondButton, thirdButton }.Concat(otherButtons ?? new string[0]).ToArray();

			return RunNSAlert(style, message, null, null, buttons);
		}

		/// <summary>An alert over <paramref name="window"/>: the default button gives OK, the alternate one Cancel.</summary>
		public static DialogResult RunAlertForWindow(NSWindow window, NSAlertStyle style, string message, string defaultButton, string alternateButton, string informativeText = null)
		{
			var index = RunNSAlert(style, message, informativeText, window, new[] { defaultButton, alternateButton });

			return index == 0 ? DialogResult.OK : DialogResult.Cancel;
		}

		public static void RunWarningDialog(string title, string message, NSWindow window)
		{
			RunNSAlert(NSAlertStyle.Warning, title, message, window, new[] { Properties.UIResources.butOk });
		}

		public static void ShowMessage(string message)
		{
			RunNSAlert(NSAlertStyle.Informational, message, null, null, new[] { Properties.UIResources.butOk });
		}

		public static DialogResult ShowMessage(string message, NSAlertStyle style)
		{
			RunNSAlert(style, message, null, null, new[] { Properties.UIResources.butOk });

			return DialogResult.OK;
		}

		/// <summary>A Yes/No question; <paramref name="defaultYes"/> puts Yes first (the default button).</summary>
		public static DialogResult ShowMessage(string message, bool defaultYes)
		{
			var yes = Properties.UIResources.butYes;
			var no = Properties.UIResources.butNo;
			var index = RunNSAlert(NSAlertStyle.Warning, message, null, null, defaultYes ? new[] { yes, no } : new[] { no, yes });
			var isYes = defaultYes ? index == 0 : index == 1;

			return isYes ? DialogResult.Yes : DialogResult.No;
		}

		public static void ShowMessageTimer(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			var style = icon == MessageBoxIcon.Error ? NSAlertStyle.Critical : icon == MessageBoxIcon.Warning ? NSAlertStyle.Warning : NSAlertStyle.Informational;

			RunNSAlert(style, message, null, null, new[] { Properties.UIResources.butOk });
		}

		public static void ShowInfo(string message)
		{
			ShowMessage(message, NSAlertStyle.Informational);
		}

		public static void Warning(string message)
		{
			ShowMessage(message, NSAlertStyle.Warning);
		}

		public static void ShowError(string message)
		{
			ShowMessage(message, NSAlertStyle.Critical);
		}

		public static void ShowError(Exception exception)
		{
			if (exception == null)
			{
				return;
			}

			RunNSAlert(NSAlertStyle.Critical, exception.Message, exception.ToString(), null, new[] { Properties.UIResources.butOk });
		}

		public static DialogResult ShowErrorMessage(string message)
		{
			return ShowMessage(message, NSAlertStyle.Critical);
		}

		public static void ShowValidationMessage(NSWindow window, string message)
		{
			RunNSAlert(NSAlertStyle.Warning, message, null, window, new[] { Properties.UIResources.butOk });
		}

		/// <summary>An OK/Cancel confirmation: OK or Cancel.</summary>
		public static DialogResult ShowConfirmMessage(string message)
		{
			var index = RunNSAlert(NSAlertStyle.Warning, message, null, null, new[] { Properties.UIResources.butOk, Properties.UIResources.butCancel });

			return index == 0 ? DialogResult.OK : DialogResult.Cancel;
		}

		/// <summary>Runs an NSAlert (as a sheet of <paramref name="window"/> when given) and returns the index of the button pressed.</summary>
		internal static nint RunNSAlert(NSAlertStyle style, string message, string informativeText, NSWindow window, string[] buttons)
		{
			return RunNSAlert(style, null, message, informativeText, window, buttons);
		}

		/// <summary>
		/// Shows an alert with the given buttons (the first is the default one) and returns the index of the button pressed.
		/// </summary>
		internal static nint RunNSAlert(NSAlertStyle style, NSImage icon, string message, string informativeText, NSWindow window, string[] buttons)
		{
			using (var alert = new NSAlert())
			{
				alert.AlertStyle = style;
				if (icon != null)
				{
					alert.Icon = icon;
				}

				alert.MessageText = message ?? string.Empty;
				alert.InformativeText = informativeText ?? string.Empty;

				foreach (var button in buttons.Where(b => b != null))
				{
					alert.AddButton(button);
				}

				nint response;
				if (window != null)
				{
					// the sheet's button ends the sheet only: its handler stops the modal run of the alert's window
					nint? sheetResponse = null;
					var running = false;
					alert.BeginSheetForResponse(window, r =>
					{
						sheetResponse = r;
						if (running)
						{
							NSApplication.SharedApplication.StopModalWithCode(r);
						}
					});
					running = true;
					response = sheetResponse ?? NSApplication.SharedApplication.RunModalForWindow(alert.Window);
					window.EndSheet(alert.Window);
				}
				else
				{
					response = alert.RunModal();
				}

				var index = (nint)(response - FirstButtonReturn);
				var present = Enumerable.Range(0, buttons.Length).Where(i => buttons[i] != null).ToArray();

				// An alert closed without a button counts as its last (cancel-like) button.
				return index >= 0 && index < present.Length ? present[(int)index] : buttons.Length - 1;
			}
		}

		#endregion

		#region Panels

		public static void ShowOpenPanel(string[] fileTypes, bool allowsMultipleSelection, Action<string[]> filesSelected)
		{
			ShowOpenPanel(fileTypes, allowsMultipleSelection, false, false, true, null, filesSelected, false);
		}

		public static void ShowOpenPanel(string[] fileTypes, bool allowsMultipleSelection, Action<string[]> filesSelected, bool asynchronous)
		{
			ShowOpenPanel(fileTypes, allowsMultipleSelection, false, false, true, null, filesSelected, asynchronous);
		}

		public static void ShowOpenDirectoryPanel(bool allowsMultipleSelection, bool canCreateDirectories, Action<string[]> directoriesSelected)
		{
			ShowOpenPanel(null, allowsMultipleSelection, canCreateDirectories, true, false, null, directoriesSelected, false);
		}

		/// <summary>
		/// Asks for files or folders; <paramref name="filesSelected"/> gets their paths when the user confirms.
		/// When asynchronous, the panel is run from the main queue and this returns at once.
		/// </summary>
		public static void ShowOpenPanel(string[] fileTypes, bool allowsMultipleSelection, bool canCreateDirectories, bool canChooseDirectories, bool canChooseFiles, string directory, Action<string[]> filesSelected, bool asynchronous = false)
		{
			Action run = () =>
			{
				var panel = NSOpenPanel.OpenPanel;
				panel.AllowsMultipleSelection = allowsMultipleSelection;
				panel.CanCreateDirectories = canCreateDirectories;
				panel.CanChooseDirectories = canChooseDirectories;
				panel.CanChooseFiles = canChooseFiles;

				var types = CleanFileTypes(fileTypes);
				if (types != null)
				{
					panel.AllowedFileTypes = types;
				}

				if (!string.IsNullOrEmpty(directory))
				{
					panel.DirectoryUrl = NSUrl.FromFilename(directory);
				}

				if (panel.RunModal() == (nint)(long)NSModalResponse.OK)
				{
					filesSelected?.Invoke(panel.Urls.Select(u => u.Path).ToArray());
				}
			};

			if (asynchronous)
			{
				NSApplication.SharedApplication.BeginInvokeOnMainThread(run);
			}
			else
			{
				run();
			}
		}

		public static void ShowSavePanel(string[] fileTypes, string fileName, bool allowsOtherFileTypes, bool canCreateDirectories, Action<string> fileSelected, bool asynchronous, string directory = null)
		{
			ShowSavePanel(fileTypes, fileName, allowsOtherFileTypes, canCreateDirectories, fileSelected, null, asynchronous, directory);
		}

		/// <summary>
		/// Asks where to save; <paramref name="fileSelected"/> gets the path when the user confirms.
		/// When asynchronous, the panel is run from the main queue and this returns at once.
		/// </summary>
		public static void ShowSavePanel(string[] fileTypes, string fileName, bool allowsOtherFileTypes, bool canCreateDirectories, Action<string> fileSelected, NSWindow window = null, bool asynchronous = false, string directory = null)
		{
			Action run = () =>
			{
				var panel = NSSavePanel.SavePanel;
				panel.AllowsOtherFileTypes = allowsOtherFileTypes;
				panel.CanCreateDirectories = canCreateDirectories;
				panel.NameFieldStringValue = fileName ?? string.Empty;

				var types = CleanFileTypes(fileTypes);
				if (types != null)
				{
					panel.AllowedFileTypes = types;
				}

				if (!string.IsNullOrEmpty(directory))
				{
					panel.DirectoryUrl = NSUrl.FromFilename(directory);
				}

				if (panel.RunModal() == (nint)(long)NSModalResponse.OK && panel.Url != null)
				{
					fileSelected?.Invoke(panel.Url.Path);
				}
			};

			if (asynchronous)
			{
				NSApplication.SharedApplication.BeginInvokeOnMainThread(run);
			}
			else
			{
				run();
			}
		}

		/// <summary>Prints what the web view shows, from the print panel.</summary>
		public static void ShowPrintWebViewPanel(NSView view, NSWindow window)
		{
			if (view == null)
			{
				return;
			}

			var operation = NSPrintOperation.FromView(view);
			operation.ShowsPrintPanel = true;
			operation.RunOperation();
		}

		/// <summary>"html", ".html", "*.html" and "Name|*.html;*.htm" filters all become the bare extensions; none means any file.</summary>
		private static string[] CleanFileTypes(string[] fileTypes)
		{
			if (fileTypes == null)
			{
				return null;
			}

			var types = fileTypes
				.Where(t => !string.IsNullOrWhiteSpace(t))
				.SelectMany(t => t.Split('|', ';'))
				.Select(t => t.Trim().TrimStart('*').TrimStart('.'))
				.Where(t => t.Length > 0 && t.IndexOfAny(new[] { ' ', '*', '(' }) < 0)
				.Distinct()
				.ToArray();

			return types.Length == 0 ? null : types;
		}

		#endregion
	}
}
