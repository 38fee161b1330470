// Stands in for the macOS framework (AppKit): the application object, its delegate, its main loop and modal runs.
// Main calls the delegate's WillFinishLaunching and DidFinishLaunching, then runs Foundation.MainThreadQueue until Terminate.
// A modal window, a sheet, an alert or a panel raises NSApplication.ModalShown; with no handler it ends as Cancel.
using System;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSApplicationTerminateReply : ulong { Cancel = 0, Now = 1, Later = 2 }

	public enum NSApplicationActivationPolicy : long { Regular = 0, Accessory = 1, Prohibited = 2 }

	[Flags]
	public enum NSApplicationActivationOptions : ulong { Default = 0, ActivateAllWindows = 1, ActivateIgnoringOtherWindows = 2 }

	/// <summary>What a handler of NSApplication.ModalShown sees: the window, alert or panel shown, and the result it ends with.</summary>
	public class ModalEventArgs : EventArgs
	{
		public ModalEventArgs (NSWindow window, NSWindow parentWindow, bool isSheet, long cancelResult)
		{
			Window = window;
			ParentWindow = parentWindow;
			IsSheet = isSheet;
			CancelResult = cancelResult;
			Result = cancelResult;
		}

		/// <summary>The modal window or sheet (for an alert, its window; for a panel, the panel).</summary>
		public NSWindow Window { get; }

		/// <summary>The window a sheet is attached to; null for a modal window.</summary>
		public NSWindow ParentWindow { get; }

		public bool IsSheet { get; }

		/// <summary>The alert shown, if it is an alert.</summary>
		public NSAlert Alert { get; internal set; }

		/// <summary>The open or save panel shown, if it is a panel.</summary>
		public NSSavePanel Panel => Window as NSSavePanel;

		/// <summary>The result the modal run ends with, unless the handler ends it itself (StopModalWithCode, EndSheet...).</summary>
		public long Result { get; set; }

		/// <summary>The result that stands for Cancel here.</summary>
		public long CancelResult { get; }
	}

	public partial class NSApplication : NSResponder
	{
		static NSApplication shared;

		/// <summary>Raised by every modal run (modal window, modal session, sheet, alert, open/save panel): a handler may act as the user.</summary>
		public static event EventHandler<ModalEventArgs> ModalShown;

		public static NSString DidResignActiveNotification = new NSString ("NSApplicationDidResignActiveNotification");

		public NSApplication () { }

		public NSApplication (IntPtr handle) : base (handle) { }

		public static NSApplication SharedApplication {
			get {
				if (shared == null)
					shared = new NSApplication ();
				return shared;
			}
		}

		public static void Init ()
		{
			var _ = SharedApplication;
		}

		public static void Main (string [] args)
		{
			SharedApplication.Run ();
		}

		public NSApplicationDelegate Delegate { get; set; }

		public NSObject WeakDelegate { get => Delegate; set => Delegate = value as NSApplicationDelegate; }

		public NSMenu MainMenu { get; set; }

		public NSWindow KeyWindow => windows.Find (w => w.IsKeyWindow) ?? MainWindow;

		public NSWindow MainWindow => windows.Find (w => w.IsMainWindow);

		public NSWindow [] Windows => windows.ToArray ();

		public NSEvent CurrentEvent { get; internal set; }

		public bool Active { get; private set; }

		public bool Running { get; private set; }

		public NSApplicationActivationPolicy ActivationPolicy { get; set; }

		internal readonly List<NSWindow> windows = new List<NSWindow> ();

		internal void AddWindow (NSWindow window)
		{
			if (!windows.Contains (window))
				windows.Add (window);
		}

		internal void RemoveWindow (NSWindow window) => windows.Remove (window);

		/// <summary>Launches (the delegate's WillFinishLaunching, DidFinishLaunching) and runs the main-thread queue until Terminate.</summary>
		public virtual void Run ()
		{
			Running = true;
			Active = true;
			Delegate?.WillFinishLaunching (NSNotification.FromName ("NSApplicationWillFinishLaunchingNotification", this));
			Delegate?.DidFinishLaunching (NSNotification.FromName ("NSApplicationDidFinishLaunchingNotification", this));
			if (Running)
				MainThreadQueue.Run ();
			Running = false;
		}

		public virtual void Stop (NSObject sender)
		{
			Running = false;
			MainThreadQueue.Stop ();
		}

		public virtual void Terminate (NSObject sender)
		{
			var reply = Delegate?.ApplicationShouldTerminate (this) ?? NSApplicationTerminateReply.Now;
			if (reply == NSApplicationTerminateReply.Cancel)
				return;
			Delegate?.WillTerminate (NSNotification.FromName ("NSApplicationWillTerminateNotification", this));
			Running = false;
			MainThreadQueue.Stop ();
		}

		public virtual void ActivateIgnoringOtherApps (bool flag) => Active = true;

		public virtual void UpdateWindows () { }

		public virtual void Hide (NSObject sender) { }

		public virtual void SendEvent (NSEvent theEvent)
		{
			CurrentEvent = theEvent;
		}

		/// <summary>No input arrives here: runs what is queued for the main thread and returns no event.</summary>
		public virtual NSEvent NextEvent (NSEventMask mask, NSDate expiration, NSString mode, bool deqFlag)
		{
			MainThreadQueue.RunPending ();
			return null;
		}

		public virtual NSEvent NextEvent (NSEventMask mask, NSDate expiration, string mode, bool deqFlag) => NextEvent (mask, expiration, (NSString) mode, deqFlag);

		// Modal runs

		internal sealed class ModalRun
		{
			public NSWindow Window;
			public bool Ended;
			public long Result;
		}

		readonly List<ModalRun> modals = new List<ModalRun> ();

		ModalRun FindRun (NSWindow window)
		{
			for (int i = modals.Count - 1; i >= 0; i--)
				if (window == null || modals [i].Window == window)
					return modals [i];
			return null;
		}

		/// <summary>Shows a modal window, sheet, alert or panel: raises ModalShown and returns the result it ended with.</summary>
		internal long RunModal (NSWindow window, NSWindow parent, bool isSheet, long cancelResult, NSAlert alert = null, Func<ModalEventArgs, long> settle = null)
		{
			var run = new ModalRun { Window = window, Result = cancelResult };
			modals.Add (run);
			var args = new ModalEventArgs (window, parent, isSheet, cancelResult) { Alert = alert };
			try {
				if (window != null) {
					window.IsVisible = true;
					if (isSheet && parent != null)
						parent.AttachedSheet = window;
				}
				if (MainThreadQueue.IsMainThread)
					MainThreadQueue.RunPending (); // the modal's run loop runs what the window queued before the user acts
				ModalShown?.Invoke (this, args);
				if (!run.Ended) {
					run.Ended = true;
					run.Result = settle != null ? settle (args) : args.Result;
				}
				return run.Result;
			} finally {
				modals.Remove (run);
				if (window != null) {
					window.IsVisible = false;
					if (isSheet && parent != null && parent.AttachedSheet == window)
						parent.AttachedSheet = null;
				}
			}
		}

		void EndRun (NSWindow window, long code)
		{
			var run = FindRun (window);
			if (run == null || run.Ended)
				return;
			run.Ended = true;
			run.Result = code;
		}

		public virtual nint RunModalForWindow (NSWindow theWindow)
		{
			if (theWindow != null && theWindow == answeredSheet) {
				answeredSheet = null;
				return (nint) answeredSheetResult;
			}
			if (theWindow is NSAlert.AlertWindow alertWindow) {
				var parent = alertWindow.SheetParent;
				alertWindow.SheetParent = null;
				return (nint) RunModal (theWindow, parent, parent != null, alertWindow.Alert.CancelResult, alertWindow.Alert);
			}
			return (nint) RunModal (theWindow, null, false, (long) NSModalResponse.Cancel);
		}

		public virtual void StopModalWithCode (nint returnCode) => EndRun (null, returnCode);

		public virtual void AbortModal () => EndRun (null, (long) NSModalResponse.Abort);

		// Modal sessions: BeginModalSession shows the window (raising ModalShown); RunModalSession answers Continues until stopped.

		readonly Dictionary<long, ModalRun> sessions = new Dictionary<long, ModalRun> ();
		long lastSession;

		public virtual nint BeginModalSession (NSWindow theWindow)
		{
			var run = new ModalRun { Window = theWindow, Result = (long) NSRunResponse.Continues };
			var id = ++lastSession;
			sessions [id] = run;
			modals.Add (run);
			if (theWindow != null)
				theWindow.IsVisible = true;
			var args = new ModalEventArgs (theWindow, null, false, (long) NSModalResponse.Cancel);
			ModalShown?.Invoke (this, args);
			if (!run.Ended && args.Result != (long) NSRunResponse.Continues) {
				run.Ended = true;
				run.Result = args.Result;
			}
			return (nint) id;
		}

		public virtual nint RunModalSession (nint session)
		{
			MainThreadQueue.RunPending ();
			if (!sessions.TryGetValue (session, out var run))
				return (nint) (long) NSRunResponse.Aborted;
			return (nint) run.Result;
		}

		public virtual void EndModalSession (nint session)
		{
			if (!sessions.TryGetValue (session, out var run))
				return;
			sessions.Remove (session);
			modals.Remove (run);
			if (run.Window != null)
				run.Window.IsVisible = false;
		}

		// Sheets (the application's form)

		// a sheet begun with no handler is answered as it is shown; the RunModalForWindow that follows (its run loop in AppKit) gives that answer
		NSWindow answeredSheet;
		long answeredSheetResult;

		public virtual void BeginSheet (NSWindow sheet, NSWindow docWindow)
		{
			NSWindow.RunSheet (docWindow, sheet, result => { answeredSheet = sheet; answeredSheetResult = result; });
		}

		public virtual void BeginSheet (NSWindow sheet, NSWindow docWindow, NSObject modalDelegate, Selector didEndSelector, IntPtr contextInfo)
		{
			NSWindow.RunSheet (docWindow, sheet, result => {
				if (modalDelegate != null && didEndSelector != null)
					Actions.Perform (didEndSelector, modalDelegate, sheet, (nint) result, contextInfo);
			});
		}

		public virtual void BeginSheet (NSWindow sheet, NSWindow docWindow, Action onEnded)
		{
			NSWindow.RunSheet (docWindow, sheet, result => onEnded?.Invoke ());
		}

		public virtual void EndSheet (NSWindow sheet) => EndRun (sheet, (long) NSModalResponse.Stop);

		public virtual void EndSheet (NSWindow sheet, nint returnCode) => EndRun (sheet, returnCode);

		internal void EndSheetRun (NSWindow sheet, long returnCode) => EndRun (sheet, returnCode);
	}

	public class NSApplicationDelegate : NSObject
	{
		public NSApplicationDelegate () { }

		public NSApplicationDelegate (IntPtr handle) : base (handle) { }

		public NSApplicationDelegate (NSObjectFlag t) : base (t) { }

		public virtual void WillFinishLaunching (NSNotification notification) { }

		public virtual void DidFinishLaunching (NSNotification notification) { }

		public virtual NSApplicationTerminateReply ApplicationShouldTerminate (NSApplication sender) => NSApplicationTerminateReply.Now;

		public virtual void WillTerminate (NSNotification notification) { }

		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender) => false;

		public virtual bool ApplicationShouldHandleReopen (NSApplication sender, bool hasVisibleWindows) => true;

	}
}
