// Stands in for the macOS framework (AppKit): input events as plain values (none arrive here; code and tests may
// make them), and the enumerations of AppKit that the program uses, with Apple's values.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSEvent : NSObject
	{
		public NSEvent () { }

		public NSEvent (IntPtr handle) : base (handle) { }

		/// <summary>The modifier keys held now: none here, unless code sets them.</summary>
		public static NSEventModifierMask CurrentModifierFlags { get; set; }

		public virtual NSEventType Type { get; private set; }

		public virtual NSEventModifierMask ModifierFlags { get; private set; }

		public virtual CGPoint LocationInWindow { get; private set; }

		public virtual NSWindow Window { get; private set; }

		public virtual nint ClickCount { get; private set; }

		public virtual string Characters { get; private set; } = string.Empty;

		public virtual string CharactersIgnoringModifiers { get; private set; } = string.Empty;

		public virtual ushort KeyCode { get; private set; }

		public virtual nfloat DeltaY { get; private set; }

		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cCount, float pressure)
		{
			return new NSEvent {
				Type = type,
				LocationInWindow = location,
				ModifierFlags = flags,
				ClickCount = cCount,
			};
		}
	}

	public enum NSEventType : ulong
	{
		LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3, RightMouseUp = 4, MouseMoved = 5, LeftMouseDragged = 6, RightMouseDragged = 7,
		MouseEntered = 8, MouseExited = 9, KeyDown = 10, KeyUp = 11, FlagsChanged = 12, AppKitDefined = 13, SystemDefined = 14, ApplicationDefined = 15,
		Periodic = 16, CursorUpdate = 17, ScrollWheel = 22, TabletPoint = 23, TabletProximity = 24, OtherMouseDown = 25, OtherMouseUp = 26, OtherMouseDragged = 27,
	}

	[Flags]
	public enum NSEventMask : ulong
	{
		LeftMouseDown = 1 << 1, LeftMouseUp = 1 << 2, RightMouseDown = 1 << 3, RightMouseUp = 1 << 4, MouseMoved = 1 << 5, LeftMouseDragged = 1 << 6,
		RightMouseDragged = 1 << 7, MouseEntered = 1 << 8, MouseExited = 1 << 9, KeyDown = 1 << 10, KeyUp = 1 << 11, FlagsChanged = 1 << 12,
		ScrollWheel = 1 << 22,
		Any = ulong.MaxValue,
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16,
		ShiftKeyMask = 1 << 17,
		ControlKeyMask = 1 << 18,
		AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20,
		NumericPadKeyMask = 1 << 21,
		HelpKeyMask = 1 << 22,
		FunctionKeyMask = 1 << 23,
		DeviceIndependentModifierFlagsMask = 0xffff0000,
	}

	[Flags]
	public enum NSViewResizingMask : ulong
	{
		NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32,
	}

	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0, Titled = 1 << 0, Closable = 1 << 1, Miniaturizable = 1 << 2, Resizable = 1 << 3, Utility = 1 << 4, DocModal = 1 << 6,
		NonactivatingPanel = 1 << 7, TexturedBackground = 1 << 8, UnifiedTitleAndToolbar = 1 << 12, Hud = 1 << 13, FullScreenWindow = 1 << 14, FullSizeContentView = 1 << 15,
	}

	public enum NSBackingStore : ulong { Retained = 0, Nonretained = 1, Buffered = 2 }

	public enum NSFocusRingType : ulong { Default = 0, None = 1, Exterior = 2 }

	/// <summary>The answers of a modal run (NSModalResponse* of AppKit).</summary>
	public enum NSModalResponse : long { OK = 1, Cancel = 0, Stop = -1000, Abort = -1001, Continue = -1002 }

	public enum NSRunResponse : long { Stopped = -1000, Aborted = -1001, Continues = -1002 }

	public enum NSBorderType : ulong { NoBorder = 0, LineBorder = 1, BezelBorder = 2, GrooveBorder = 3 }

	public enum NSTitlePosition : ulong { NoTitle = 0, AboveTop = 1, AtTop = 2, BelowTop = 3, AboveBottom = 4, AtBottom = 5, BelowBottom = 6 }

	public enum NSBoxType : ulong { NSBoxPrimary = 0, NSBoxSecondary = 1, NSBoxSeparator = 2, NSBoxOldStyle = 3, NSBoxCustom = 4, Primary = 0, Separator = 2, Custom = 4 }

	public enum NSRectEdge : ulong { MinXEdge = 0, MinYEdge = 1, MaxXEdge = 2, MaxYEdge = 3 }

	[Flags]
	public enum NSDragOperation : ulong { None = 0, Copy = 1, Link = 2, Generic = 4, Private = 8, Move = 16, Delete = 32, Every = ulong.MaxValue }

	public enum NSScrollerStyle : long { Legacy = 0, Overlay = 1 }

	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0, Left = 1, Right = 2, Top = 3, Bottom = 4, Leading = 5, Trailing = 6, Width = 7, Height = 8, CenterX = 9, CenterY = 10, LastBaseline = 11, Baseline = 11, FirstBaseline = 12,
	}

	public enum NSLayoutRelation : long { LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1 }

	[Flags]
	public enum NSLayoutFormatOptions : ulong { None = 0 }

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 0x01, MouseMoved = 0x02, CursorUpdate = 0x04, ActiveWhenFirstResponder = 0x10, ActiveInKeyWindow = 0x20,
		ActiveInActiveApp = 0x40, ActiveAlways = 0x80, AssumeInside = 0x100, InVisibleRect = 0x200, EnabledDuringMouseDrag = 0x400,
	}
}
