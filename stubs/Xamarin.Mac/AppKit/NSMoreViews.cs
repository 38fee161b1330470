// Stands in for the macOS framework (AppKit): level indicators, date pickers, collection views, OpenGL views, print
// operations and the drawing helpers that the program calls. They keep their values as plain state; nothing is drawn
// or printed.
using System;
using CoreGraphics;
using CoreImage;
using Foundation;

namespace AppKit
{
	public enum NSImageFrameStyle : ulong { None = 0, Photo = 1, GrayBezel = 2, Groove = 3, Button = 4 }

	[Flags]
	public enum NSFontSymbolicTraits : int
	{
		ItalicTrait = 1 << 0,
		BoldTrait = 1 << 1,
		ExpandedTrait = 1 << 5,
		CondensedTrait = 1 << 6,
		MonoSpaceTrait = 1 << 10,
		VerticalTrait = 1 << 11,
		UIOptimizedTrait = 1 << 12,
	}

	public partial class NSLevelIndicator : NSControl
	{
		public NSLevelIndicator () { }

		public NSLevelIndicator (CGRect frameRect) : base (frameRect) { }

		public NSLevelIndicator (NSCoder coder) : base (coder) { }

		public NSLevelIndicator (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }

		public virtual double MaxValue { get; set; }
	}

	public partial class NSDatePicker : NSControl
	{
		public NSDatePicker () { }

		public NSDatePicker (CGRect frameRect) : base (frameRect) { }

		public NSDatePicker (NSCoder coder) : base (coder) { }

		public NSDatePicker (IntPtr handle) : base (handle) { }

		public virtual NSDate DateValue {
			get => ObjectValue as NSDate;
			set => ObjectValue = value;
		}
	}

	public partial class NSCollectionView : NSView
	{
		public NSCollectionView () { }

		public NSCollectionView (CGRect frameRect) : base (frameRect) { }

		public NSCollectionView (NSCoder coder) : base (coder) { }

		public NSCollectionView (IntPtr handle) : base (handle) { }

		/// <summary>The represented objects of the items (a nib binds it to an array controller's arrangedObjects).</summary>
		public virtual NSObject [] Content { get; set; } = new NSObject [0];

		NSIndexSet selectionIndexes = new NSIndexSet ();

		/// <summary>The selected items, as the user selects them; observers (and so a selectionIndexes binding) are told.</summary>
		public virtual NSIndexSet SelectionIndexes {
			get => selectionIndexes;
			set {
				WillChangeValue ("selectionIndexes");
				selectionIndexes = value ?? new NSIndexSet ();
				DidChangeValue ("selectionIndexes");
			}
		}
	}

	public partial class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem () { }

		public NSCollectionViewItem (NSCoder coder) : base (coder) { }

		public NSCollectionViewItem (IntPtr handle) : base (handle) { }
	}

	/// <summary>An OpenGL view: its context stands for the view's drawable (there is none here).</summary>
	public partial class NSOpenGLView : NSView
	{
		public NSOpenGLView () { }

		public NSOpenGLView (CGRect frameRect) : base (frameRect) { }

		public NSOpenGLView (NSCoder coder) : base (coder) { }

		public NSOpenGLView (IntPtr handle) : base (handle) { }

		public virtual NSOpenGLContext OpenGLContext { get; set; } = new NSOpenGLContext ();

		public virtual void PrepareOpenGL () { }
	}

	public partial class NSOpenGLContext : NSObject
	{
		public NSOpenGLContext () { }

		public NSOpenGLContext (IntPtr handle) : base (handle) { }

		public static NSOpenGLContext CurrentContext { get; private set; }

		public virtual void MakeCurrentContext () => CurrentContext = this;
	}

	/// <summary>Draws an image made by Core Image.</summary>
	public partial class NSCIImageRep : NSImageRep
	{
		public NSCIImageRep (CIImage image)
		{
			CIImage = image;
			if (image != null)
				Size = image.Extent.Size;
		}

		public NSCIImageRep (IntPtr handle) : base (handle) { }

		public static NSCIImageRep FromCIImage (CIImage image) => new NSCIImageRep (image);

		public virtual CIImage CIImage { get; }
	}

	public static class NSGraphics
	{
		/// <summary>Fills the rectangle in the current context: there is no drawing here.</summary>
		public static void RectFill (CGRect aRect, NSCompositingOperation op) { }
	}

	/// <summary>A print operation: there is no printer here, so running it prints nothing and answers false.</summary>
	public partial class NSPrintOperation : NSObject
	{
		public NSPrintOperation () { }

		public NSPrintOperation (IntPtr handle) : base (handle) { }

		public static NSPrintOperation FromView (NSView view) => new NSPrintOperation { View = view };

		public virtual NSView View { get; private set; }

		public virtual bool ShowsPrintPanel { get; set; } = true;

		public virtual bool RunOperation () => false;
	}
}
