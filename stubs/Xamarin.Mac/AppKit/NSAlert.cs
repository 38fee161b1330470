// Stands in for the macOS framework (AppKit): alerts and open/save panels. Running one raises NSApplication.ModalShown
// (the args carry the alert or the panel); with no handler it ends as Cancel: the alert's cancel button, the panel's Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }

	public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }

	public partial class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton> ();

		public NSAlert () { Window = new AlertWindow (this); }

		public NSAlert (IntPtr handle) : base (handle) { Window = new AlertWindow (this); }

		/// <summary>The window of an alert: RunModalForWindow on it shows the alert (as a sheet after BeginSheet).</summary>
		internal sealed class AlertWindow : NSPanel
		{
			public AlertWindow (NSAlert alert) { Alert = alert; }

			public NSAlert Alert { get; }

			public NSWindow SheetParent { get; set; }
		}

		public virtual string MessageText { get; set; } = string.Empty;

		public virtual string InformativeText { get; set; } = string.Empty;

		public virtual NSAlertStyle AlertStyle { get; set; }

		public virtual NSImage Icon { get; set; }

		public virtual NSView AccessoryView { get; set; }

		public virtual bool ShowsHelp { get; set; }

		public virtual NSWindow Window { get; }

		public virtual NSButton [] Buttons => buttons.ToArray ();

		/// <summary>Adds a button: the first answers 1000 (NSAlertFirstButtonReturn), the next 1001, and so on.</summary>
		public virtual NSButton AddButton (string title)
		{
			var button = new NSButton { Title = title ?? string.Empty, Tag = (nint) (1000 + buttons.Count) };
			if (buttons.Count == 0)
				button.KeyEquivalent = "\r";
			else if (title == "Cancel")
				button.KeyEquivalent = "\u001b";
			buttons.Add (button);
			return button;
		}

		public virtual void Layout () { }

		/// <summary>The answer of Cancel: the button Escape presses (or titled Cancel or No), else the last one.</summary>
		internal long CancelResult {
			get {
				if (buttons.Count == 0)
					return (long) NSAlertButtonReturn.First;
				var cancel = buttons.FirstOrDefault (b => b.KeyEquivalent == "\u001b")
					?? buttons.FirstOrDefault (b => b.Title == "Cancel" || b.Title == "No")
					?? buttons [buttons.Count - 1];
				return cancel.Tag;
			}
		}

		/// <summary>Shows the alert: raises NSApplication.ModalShown; answers the result the handler set, else Cancel.</summary>
		public virtual nint RunModal ()
		{
			Window.Title = MessageText;
			return (nint) NSApplication.SharedApplication.RunModal (Window, null, false, CancelResult, this);
		}

		public virtual void BeginSheetForResponse (NSWindow window, Action<nint> onEnded)
		{
			Window.Title = MessageText;
			var result = NSApplication.SharedApplication.RunModal (Window, window, window != null, CancelResult, this);
			onEnded?.Invoke ((nint) result);
		}

		public virtual void BeginSheetModalForWindow (NSWindow sheetWindow, Action<nint> handler) => BeginSheetForResponse (sheetWindow, handler);

		/// <summary>Attaches the alert to window as a sheet; RunModalForWindow (Window) then shows it and answers the button.</summary>
		public virtual void BeginSheet (NSWindow window)
		{
			Window.Title = MessageText;
			((AlertWindow) Window).SheetParent = window;
		}
	}

	/// <summary>The save panel: keeps the chosen URL; RunModal and BeginSheet raise NSApplication.ModalShown.</summary>
	public partial class NSSavePanel : NSPanel
	{
		public NSSavePanel () { }

		public NSSavePanel (IntPtr handle) : base (handle) { }

		public static NSSavePanel SavePanel => new NSSavePanel ();

		public virtual NSUrl Url { get; set; }

		public virtual string Filename => Url?.Path;

		public virtual NSUrl DirectoryUrl { get; set; }

		public virtual string NameFieldStringValue { get; set; } = string.Empty;

		public virtual string [] AllowedFileTypes { get; set; }

		public virtual bool AllowsOtherFileTypes { get; set; }

		public virtual bool CanCreateDirectories { get; set; } = true;

		public virtual string Prompt { get; set; }

		public virtual string Message { get; set; }

		public virtual NSView AccessoryView { get; set; }

		internal virtual bool Chosen => Url != null;

		internal virtual void Forget () => Url = null;

		/// <summary>Raises ModalShown; a handler chooses by setting Url (or Urls) and, if it likes, the result.</summary>
		long Run (NSWindow parent)
		{
			Forget ();
			return NSApplication.SharedApplication.RunModal (this, parent, parent != null, (long) NSModalResponse.Cancel, null,
				args => args.Result == args.CancelResult && Chosen ? (long) NSModalResponse.OK : args.Result);
		}

		public virtual nint RunModal () => (nint) Run (null);

		public virtual nint RunModal (string directory, string fileName)
		{
			if (directory != null)
				DirectoryUrl = NSUrl.FromFilename (directory);
			if (fileName != null)
				NameFieldStringValue = fileName;
			return RunModal ();
		}

		public virtual void BeginSheet (NSWindow window, Action<nint> onComplete)
		{
			var result = Run (window);
			onComplete?.Invoke ((nint) result);
		}
	}

	public partial class NSOpenPanel : NSSavePanel
	{
		NSUrl [] urls = new NSUrl [0];

		public NSOpenPanel () { }

		public NSOpenPanel (IntPtr handle) : base (handle) { }

		public static NSOpenPanel OpenPanel => new NSOpenPanel ();

		public virtual bool CanChooseFiles { get; set; } = true;

		public virtual bool CanChooseDirectories { get; set; }

		public virtual bool AllowsMultipleSelection { get; set; }

		/// <summary>The chosen URLs; setting Url chooses that one.</summary>
		public virtual NSUrl [] Urls {
			get => urls.Length > 0 || base.Url == null ? urls : new [] { base.Url };
			set => urls = value ?? new NSUrl [0];
		}

		public override NSUrl Url {
			get => base.Url ?? urls.FirstOrDefault ();
			set => base.Url = value;
		}

		public virtual string [] Filenames => Urls.Select (u => u.Path).ToArray ();

		internal override bool Chosen => Url != null;

		internal override void Forget ()
		{
			base.Forget ();
			urls = new NSUrl [0];
		}
	}
}
