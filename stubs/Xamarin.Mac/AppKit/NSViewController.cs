// Stands in for the macOS framework (AppKit): view and window controllers. Reading View (Window) the first time
// loads the controller's nib through the stand-in's NibLoader (there are no nib files), then calls ViewDidLoad.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public partial class NSResponder
	{
		/// <summary>Called once a nib's objects are made and their outlets filled.</summary>
		public virtual void AwakeFromNib () { }
	}

	public partial class NSViewController : NSResponder
	{
		NSView view;
		bool loading;
		readonly List<NSViewController> children = new List<NSViewController> ();

		public NSViewController () { }

		public NSViewController (NSCoder coder) : base (coder) { }

		public NSViewController (NSObjectFlag t) : base (t) { }

		public NSViewController (IntPtr handle) : base (handle) { }

		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull)
		{
			NibName = nibNameOrNull;
		}

		public virtual string NibName { get; private set; }

		public virtual NSObject RepresentedObject { get; set; }

		public virtual string Title { get; set; }

		/// <summary>The controller's view: the first read with nothing set calls LoadView (by default the nib), then ViewDidLoad.</summary>
		public virtual NSView View {
			get {
				if (view != null)
					return view;
				if (loading) {
					// LoadView reads View before setting it: make the nib's view.
					NibLoader.LoadView (this);
					return view;
				}
				loading = true;
				try {
					LoadView ();
					if (view == null)
						NibLoader.LoadView (this);
				} finally {
					loading = false;
				}
				ViewDidLoad ();
				return view;
			}
			set => SetLoadedView (value);
		}

		// As on macOS, a controller's view has the controller as its next responder, and the controller the view's superview.
		internal void SetLoadedView (NSView loaded)
		{
			view = loaded;
			if (loaded != null)
				loaded.NextResponder = this;
		}

		NSResponder controllerNextResponder;

		public override NSResponder NextResponder {
			get => controllerNextResponder ?? view?.Superview;
			set => controllerNextResponder = value;
		}

		public virtual void LoadView ()
		{
			NibLoader.LoadView (this);
		}

		public virtual void ViewDidLoad () { }

		public virtual void ViewWillAppear () { }

		public virtual void ViewDidAppear () { }

		public virtual void ViewDidDisappear () { }

		public virtual void AddChildViewController (NSViewController childViewController)
		{
			if (childViewController != null && !children.Contains (childViewController))
				children.Add (childViewController);
		}
	}

	public interface INSWindowController
	{
	}

	public partial class NSWindowController : NSResponder, INSWindowController
	{
		NSWindow window;
		bool loading;

		public NSWindowController () { }

		public NSWindowController (NSCoder coder) : base (coder) { }

		public NSWindowController (NSObjectFlag t) : base (t) { }

		public NSWindowController (IntPtr handle) : base (handle) { }

		public NSWindowController (NSWindow window)
		{
			Window = window;
		}

		public NSWindowController (string windowNibName)
		{
			WindowNibName = windowNibName;
		}

		public NSWindowController (string windowNibName, NSObject owner) : this (windowNibName)
		{
			Owner = owner;
		}

		public virtual string WindowNibName { get; private set; }

		public virtual NSObject Owner { get; private set; }

		/// <summary>The controller's window: the first read with nothing set loads the window nib.</summary>
		public virtual NSWindow Window {
			get {
				if (window == null && !loading) {
					loading = true;
					try {
						NibLoader.LoadWindow (this);
					} finally {
						loading = false;
					}
				}
				return window;
			}
			set {
				window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		internal void SetLoadedWindow (NSWindow loaded) => Window = loaded;

		public virtual void ShowWindow (NSObject sender) => Window?.MakeKeyAndOrderFront (sender);

		public virtual void Close () => window?.Close ();
	}
}
