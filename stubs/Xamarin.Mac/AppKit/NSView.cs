// Stands in for the macOS framework (AppKit): responders and views. A view keeps its frame, its subviews and
// superview, its flags and constraints as plain state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSResponder : NSObject
	{
		public NSResponder () { }

		public NSResponder (NSCoder coder) { }

		public NSResponder (NSObjectFlag t) : base (t) { }

		public NSResponder (IntPtr handle) : base (handle) { }

		public virtual NSMenu Menu { get; set; }

		public virtual bool AcceptsFirstResponder () => false;

		public virtual bool BecomeFirstResponder () => true;

		public virtual bool ResignFirstResponder () => true;

		public virtual void MouseDown (NSEvent theEvent) { }

		public virtual void MouseUp (NSEvent theEvent) { }

		public virtual void MouseDragged (NSEvent theEvent) { }

		public virtual void MouseMoved (NSEvent theEvent) { }

		public virtual void RightMouseDown (NSEvent theEvent) { }

		public virtual void RightMouseUp (NSEvent theEvent) { }

		public virtual void RightMouseDragged (NSEvent theEvent) { }

		public virtual void OtherMouseDown (NSEvent theEvent) { }

		public virtual void OtherMouseUp (NSEvent theEvent) { }

		public virtual void OtherMouseDragged (NSEvent theEvent) { }

		public virtual void ScrollWheel (NSEvent theEvent) { }

		public virtual void KeyDown (NSEvent theEvent) { }

		public virtual void KeyUp (NSEvent theEvent) { }

		public virtual void FlagsChanged (NSEvent theEvent) { }

		public virtual void CursorUpdate (NSEvent theEvent) { }

		public virtual bool PerformKeyEquivalent (NSEvent theEvent) => false;

		public virtual void DoCommandBySelector (Selector selector) { }

		public virtual void InsertText (NSObject insertString) { }

		public virtual NSMenu MenuForEvent (NSEvent theEvent) => Menu;

		NSResponder nextResponder;

		// The next responder of the chain: the one set, or for a view its superview.
		public virtual NSResponder NextResponder {
			get => nextResponder ?? (this as NSView)?.Superview;
			set => nextResponder = value;
		}

	}

	public partial class NSView : NSResponder
	{
		readonly List<NSView> subviews = new List<NSView> ();
		readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint> ();
		readonly List<NSTrackingArea> trackingAreas = new List<NSTrackingArea> ();
		CGRect frame;
		CGRect? bounds;

		public NSView () { }

		public NSView (CGRect frameRect) { frame = frameRect; }

		public NSView (NSCoder coder) : base (coder) { }

		public NSView (NSObjectFlag t) : base (t) { }

		public NSView (IntPtr handle) : base (handle) { }

		public virtual CGRect Frame { get => frame; set => frame = value; }

		public virtual CGRect Bounds {
			get => bounds ?? new CGRect (CGPoint.Empty, frame.Size);
			set => bounds = value;
		}

		// Whether y grows downward from the top (a table, outline or text view); a plain view is not flipped.
		public virtual bool IsFlipped => false;

		public void SetFrameOrigin (CGPoint newOrigin) => Frame = new CGRect (newOrigin, Frame.Size);

		public void SetFrameSize (CGSize newSize) => Frame = new CGRect (Frame.Location, newSize);

		public void SetBoundsOrigin (CGPoint newOrigin) => Bounds = new CGRect (newOrigin, Bounds.Size);

		public virtual CGRect VisibleRect () => Bounds;

		public virtual NSView [] Subviews {
			get => subviews.ToArray ();
			set {
				foreach (var v in subviews.ToArray ())
					v.RemoveFromSuperview ();
				if (value != null)
					foreach (var v in value)
						AddSubview (v);
			}
		}

		public virtual NSView Superview { get; private set; }

		// Whether drawing into the view can take place now: it is shown in a window.
		public virtual bool CanDraw () => !Hidden && Window != null;

		NSWindow window;

		public virtual NSWindow Window {
			get => window ?? Superview?.Window;
			internal set => window = value;
		}

		public virtual void AddSubview (NSView aView)
		{
			if (aView == null)
				return;
			var oldWindow = aView.Window;
			aView.Superview?.subviews.Remove (aView);
			subviews.Add (aView);
			aView.Superview = this;
			if (oldWindow != Window)
				aView.MovedToWindow ();
		}

		public virtual void RemoveFromSuperview ()
		{
			var parent = Superview;
			if (parent == null)
				return;
			var oldWindow = Window;
			parent.subviews.Remove (this);
			parent.constraints.RemoveAll (c => c.FirstItem == this || c.SecondItem == this);
			Superview = null;
			if (oldWindow != Window)
				MovedToWindow ();
		}

		internal void MovedToWindow ()
		{
			ViewDidMoveToWindow ();
			foreach (var v in subviews.ToArray ())
				v.MovedToWindow ();
		}

		public virtual void ViewDidMoveToWindow () { }

		public virtual NSViewResizingMask AutoresizingMask { get; set; }

		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public virtual bool Hidden { get; set; }

		public virtual bool NeedsDisplay { get; set; }

		public virtual nint Tag { get; set; }

		public virtual string Identifier { get; set; }

		public virtual string ToolTip { get; set; }

		public virtual NSFocusRingType FocusRingType { get; set; }

		public virtual NSAppearance Appearance { get; set; }

		public virtual NSAppearance EffectiveAppearance => Appearance ?? Superview?.EffectiveAppearance ?? NSAppearance.CurrentAppearance;

		public virtual NSScrollView EnclosingScrollView {
			get {
				for (var v = Superview; v != null; v = v.Superview)
					if (v is NSScrollView s)
						return s;
				return null;
			}
		}

		public virtual void SetNeedsDisplayInRect (CGRect invalidRect) => NeedsDisplay = true;

		public virtual void DrawRect (CGRect dirtyRect) { }

		/// <summary>The print: action: runs a print operation for the view (there is no printer here).</summary>
		public virtual void Print (NSObject sender) => NSPrintOperation.FromView (this).RunOperation ();

		/// <summary>Raised when a live resize of the view ends (by ViewDidEndLiveResize).</summary>
		public event Action DidEndLiveResize;

		public virtual void ViewDidEndLiveResize () => DidEndLiveResize?.Invoke ();

		public virtual void ResetCursorRects () { }

		public virtual void AddCursorRect (CGRect aRect, NSCursor cursor) { }

		public virtual NSView HitTest (CGPoint aPoint)
		{
			if (Hidden || !frame.Contains (aPoint))
				return null;
			var local = new CGPoint (aPoint.X - frame.X, aPoint.Y - frame.Y);
			for (int i = subviews.Count - 1; i >= 0; i--)
				if (subviews [i].HitTest (local) is NSView hit)
					return hit;
			return this;
		}

		CGPoint OriginInWindow ()
		{
			nfloat x = 0, y = 0;
			for (var v = this; v != null; v = v.Superview) {
				x += v.frame.X;
				y += v.frame.Y;
			}
			return new CGPoint (x, y);
		}

		public virtual CGPoint ConvertPointFromView (CGPoint aPoint, NSView aView)
		{
			var from = aView?.OriginInWindow () ?? CGPoint.Empty;
			var to = OriginInWindow ();
			return new CGPoint (aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}

		public virtual CGPoint ConvertPointToView (CGPoint aPoint, NSView aView)
		{
			var from = OriginInWindow ();
			var to = aView?.OriginInWindow () ?? CGPoint.Empty;
			return new CGPoint (aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}

		public virtual CGRect ConvertRectToView (CGRect aRect, NSView aView) => new CGRect (ConvertPointToView (aRect.Location, aView), aRect.Size);

		public virtual void ScrollPoint (CGPoint aPoint) { }

		// Constraints: kept as a list; nothing is solved.

		public virtual NSLayoutConstraint [] Constraints => constraints.ToArray ();

		public virtual void AddConstraint (NSLayoutConstraint constraint)
		{
			if (constraint != null && !constraints.Contains (constraint))
				constraints.Add (constraint);
		}

		public virtual void AddConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints ?? new NSLayoutConstraint [0])
				AddConstraint (c);
		}

		public virtual void RemoveConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints ?? new NSLayoutConstraint [0])
				this.constraints.Remove (c);
		}

		// Tracking areas and drag types

		public virtual void AddTrackingArea (NSTrackingArea trackingArea)
		{
			if (trackingArea != null)
				trackingAreas.Add (trackingArea);
		}

		public virtual void RemoveTrackingArea (NSTrackingArea trackingArea) => trackingAreas.Remove (trackingArea);

		readonly List<string> draggedTypes = new List<string> ();

		public virtual void RegisterForDraggedTypes (string [] newTypes)
		{
			foreach (var t in newTypes ?? new string [0])
				if (!draggedTypes.Contains (t))
					draggedTypes.Add (t);
		}

		/// <summary>Printing: there is no printer here.</summary>

		public virtual void LockFocus () { }

		public virtual void UnlockFocus () { }

		public virtual bool InLiveResize => false;
	}
}
