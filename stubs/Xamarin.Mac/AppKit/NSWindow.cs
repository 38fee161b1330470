// Stands in for the macOS framework (AppKit): windows and panels. A window keeps its frame, title, content view or
// content view controller and visibility as plain state; nothing is shown. Sheets end through NSApplication.ModalShown.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSWindow : NSResponder
	{
		NSView contentView;
		NSViewController contentViewController;
		bool visible;

		public NSWindow () : this (new CGRect (0, 0, 480, 270), NSWindowStyle.Titled, NSBackingStore.Buffered, false) { }

		public NSWindow (NSCoder coder) : base (coder) { }

		public NSWindow (NSObjectFlag t) : base (t) { }

		public NSWindow (IntPtr handle) : base (handle) { }

		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			Frame = contentRect;
			StyleMask = aStyle;
			ContentView = new NSView (new CGRect (CGPoint.Empty, contentRect.Size));
		}

		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation, NSScreen screen)
			: this (contentRect, aStyle, bufferingType, deferCreation) { }

		public static NSString WillCloseNotification = new NSString ("NSWindowWillCloseNotification");

		public virtual NSView ContentView {
			get => contentView;
			set {
				if (contentView == value)
					return;
				if (contentView != null) {
					contentView.Window = null;
					contentView.MovedToWindow ();
				}
				contentView = value;
				if (value != null) {
					value.RemoveFromSuperview ();
					value.Window = this;
					value.MovedToWindow ();
				}
			}
		}

		public virtual NSViewController ContentViewController {
			get => contentViewController;
			set {
				contentViewController = value;
				if (value != null)
					ContentView = value.View;
			}
		}

		public virtual CGRect Frame { get; set; }

		public virtual string Title { get; set; } = string.Empty;

		public virtual NSWindowStyle StyleMask { get; set; }

		public virtual NSWindowController WindowController { get; set; }

		public virtual NSWindowDelegate Delegate { get; set; }

		public virtual NSObject WeakDelegate { get => Delegate; set => Delegate = value as NSWindowDelegate; }

		public virtual NSColor BackgroundColor { get; set; }

		public virtual CGSize MinSize { get; set; }

		public virtual CGSize MaxSize { get; set; }

		public virtual bool ReleasedWhenClosed { get; set; } = true;

		public virtual NSToolbar Toolbar { get; set; }

		public virtual NSAppearance Appearance { get; set; }

		public virtual NSScreen Screen => NSScreen.MainScreen;

		public virtual nfloat BackingScaleFactor => 1;

		public virtual NSResponder FirstResponder { get; private set; }

		public virtual bool IsZoomed { get; private set; }

		public virtual bool IsMiniaturized { get; private set; }

		public virtual void Deminiaturize (NSObject sender) => IsMiniaturized = false;

		public virtual bool IsKeyWindow { get; private set; }

		public virtual bool CanBecomeKeyWindow => true;

		public virtual bool IsMainWindow { get; private set; }

		/// <summary>The sheet shown on this window, while it runs.</summary>
		public virtual NSWindow AttachedSheet { get; internal set; }

		public virtual bool IsVisible {
			get => visible;
			internal set {
				visible = value;
				if (value)
					NSApplication.SharedApplication.AddWindow (this);
			}
		}

		public virtual bool MakeFirstResponder (NSResponder aResponder)
		{
			if (FirstResponder != null && FirstResponder != aResponder && !FirstResponder.ResignFirstResponder ())
				return false;
			if (aResponder != null && !aResponder.BecomeFirstResponder ())
				return false;
			FirstResponder = aResponder;
			return true;
		}

		public virtual void SetFrame (CGRect frameRect, bool display) => Frame = frameRect;

		public virtual void SetFrame (CGRect frameRect, bool display, bool animate) => Frame = frameRect;

		public virtual void Center ()
		{
			var screen = NSScreen.MainScreen.VisibleFrame;
			var f = Frame;
			Frame = new CGRect (screen.X + (screen.Width - f.Width) / 2, screen.Y + (screen.Height - f.Height) / 2, f.Width, f.Height);
		}

		/// <summary>Raised when the window becomes the key window.</summary>
		public event EventHandler DidBecomeKey;

		/// <summary>Raised when the window closes.</summary>
		public event EventHandler WillClose;

		public virtual void ResignMainWindow () => IsMainWindow = false;

		public virtual void ToggleFullScreen (NSObject sender) => IsZoomed = !IsZoomed;

		public virtual void OrderFront (NSObject sender) => IsVisible = true;

		// The window that was key when this one became key: it is key again when this one goes, as in AppKit.
		NSWindow previousKey;

		public virtual void OrderOut (NSObject sender)
		{
			visible = false;
			var wasKey = IsKeyWindow;
			IsKeyWindow = false;
			IsMainWindow = false;
			var previous = previousKey;
			previousKey = null;
			if (wasKey && previous != null && previous.visible)
				previous.MakeKeyAndOrderFront (sender);
		}

		public virtual void MakeKeyAndOrderFront (NSObject sender)
		{
			var key = NSApplication.SharedApplication.KeyWindow;
			if (key != null && key != this)
				previousKey = key;
			IsVisible = true;
			foreach (var w in NSApplication.SharedApplication.windows) {
				if (w != this) {
					w.IsKeyWindow = false;
					w.IsMainWindow = false;
				}
			}
			IsKeyWindow = true;
			IsMainWindow = true;
			Delegate?.DidBecomeKey (NSNotification.FromName ("NSWindowDidBecomeKeyNotification", this));
			DidBecomeKey?.Invoke (this, EventArgs.Empty);
			Delegate?.DidBecomeMain (NSNotification.FromName ("NSWindowDidBecomeMainNotification", this));
		}

		/// <summary>Asks the delegate (WindowShouldClose), then closes.</summary>
		public virtual void PerformClose (NSObject sender)
		{
			if (Delegate != null && !Delegate.WindowShouldClose (sender))
				return;
			Close ();
		}

		public virtual void Close ()
		{
			Delegate?.WillClose (NSNotification.FromName (WillCloseNotification, this));
			WillClose?.Invoke (this, EventArgs.Empty);
			OrderOut (this);
			NSApplication.SharedApplication.RemoveWindow (this);
		}

		public virtual void Display () { }

		public virtual void Update () { }

		public virtual void InvalidateCursorRectsForView (NSView aView) { }

		/// <summary>Shows a sheet on this window: raises NSApplication.ModalShown; the handler is called with the result.</summary>
		public virtual void BeginSheet (NSWindow sheetWindow, Action<nint> completionHandler)
		{
			RunSheet (this, sheetWindow, completionHandler);
		}

		public virtual void EndSheet (NSWindow sheetWindow) => NSApplication.SharedApplication.EndSheetRun (sheetWindow, (long) NSModalResponse.Stop);

		public virtual void EndSheet (NSWindow sheetWindow, nint returnCode) => NSApplication.SharedApplication.EndSheetRun (sheetWindow, returnCode);

		internal static void RunSheet (NSWindow parent, NSWindow sheet, Action<nint> completionHandler)
		{
			var result = NSApplication.SharedApplication.RunModal (sheet, parent, true, (long) NSModalResponse.Cancel);
			completionHandler?.Invoke ((nint) result);
		}
	}

	public class NSPanel : NSWindow
	{
		public NSPanel () { }

		public NSPanel (NSCoder coder) : base (coder) { }

		public NSPanel (IntPtr handle) : base (handle) { }

		public NSPanel (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
			: base (contentRect, aStyle, bufferingType, deferCreation) { }

		public virtual bool WorksWhenModal { get; set; }
	}

	public class NSWindowDelegate : NSObject
	{
		public NSWindowDelegate () { }

		public NSWindowDelegate (IntPtr handle) : base (handle) { }

		public virtual bool WindowShouldClose (NSObject sender) => true;

		public virtual void WillClose (NSNotification notification) { }

		public virtual void DidBecomeKey (NSNotification notification) { }

		public virtual void DidBecomeMain (NSNotification notification) { }
	}

	public class NSScreen : NSObject
	{
		public static NSScreen MainScreen { get; } = new NSScreen ();

		public static NSScreen [] Screens => new [] { MainScreen };

		public virtual CGRect Frame { get; } = new CGRect (0, 0, 1920, 1080);

		public virtual CGRect VisibleFrame { get; } = new CGRect (0, 0, 1920, 1055);

		public virtual nfloat BackingScaleFactor => 1;
	}
}
