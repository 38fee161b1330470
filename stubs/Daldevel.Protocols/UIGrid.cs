// Stand-in for the maker's Daldevel.UIGrid: settings pages laid out in code as boxes of rows of cells (a label,
// a text field, a check box, a button, a pop-up button, a space), each cell with its width and paddings.
// It holds the native controls the callers bind, and lays them out from top to bottom, left to right.
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.UIGrid
{
	public class UIGrid
	{
		public const float RowHeight = 26f;
		public const float BoxTitleHeight = 20f;

		readonly List<UIGridBox> boxes = new List<UIGridBox> ();
		NSView view;

		public UIGridBox CreateBox (string title)
		{
			var box = new UIGridBox (title);
			boxes.Add (box);
			return box;
		}

		public IReadOnlyList<UIGridBox> Boxes => boxes;

		/// <summary>The view of the whole grid, made on the first call.</summary>
		public NSView GetView ()
		{
			if (view != null)
				return view;

			nfloat width = 0, height = 0;
			foreach (var box in boxes) {
				width = (nfloat)Math.Max ((double)width, (double)box.Width);
				height += box.Height;
			}

			view = new NSView (new CGRect (0, 0, width, height)) { TranslatesAutoresizingMaskIntoConstraints = false };
			var top = height;
			foreach (var box in boxes) {
				top -= box.Height;
				var native = box.CreateView (width);
				native.Frame = new CGRect (0, top, width, box.Height);
				view.AddSubview (native);
			}
			return view;
		}
	}
}

namespace Daldevel
{
	public class UIGridBox
	{
		readonly List<UIGridRow> rows = new List<UIGridRow> ();

		public UIGridBox (string title)
		{
			Title = title;
		}

		public string Title { get; }

		public IReadOnlyList<UIGridRow> Rows => rows;

		public UIGridRow CreateRow ()
		{
			var row = new UIGridRow ();
			rows.Add (row);
			return row;
		}

		internal nfloat Width {
			get {
				nfloat width = 0;
				foreach (var row in rows)
					width = (nfloat)Math.Max ((double)width, (double)row.Width);
				return width;
			}
		}

		internal nfloat Height => rows.Count * Daldevel.UIGrid.UIGrid.RowHeight + (string.IsNullOrEmpty (Title) ? 0 : Daldevel.UIGrid.UIGrid.BoxTitleHeight);

		internal NSView CreateView (nfloat width)
		{
			NSView content;
			NSView result;
			if (string.IsNullOrEmpty (Title)) {
				content = result = new NSView (new CGRect (0, 0, width, Height));
			} else {
				var box = new NSBox (new CGRect (0, 0, width, Height)) { Title = Title };
				content = box.ContentView;
				result = box;
			}

			var top = (nfloat)(rows.Count * Daldevel.UIGrid.UIGrid.RowHeight);
			foreach (var row in rows) {
				top -= Daldevel.UIGrid.UIGrid.RowHeight;
				row.Layout (content, top);
			}
			return result;
		}
	}

	public class UIGridRow
	{
		readonly List<UICell> cells = new List<UICell> ();

		public IReadOnlyList<UICell> Cells => cells;

		public void AddCell (UICell cell)
		{
			if (cell != null)
				cells.Add (cell);
		}

		internal nfloat Width {
			get {
				nfloat width = 0;
				foreach (var cell in cells)
					width += cell.LeftPadding + cell.Width + cell.RightPadding;
				return width;
			}
		}

		internal void Layout (NSView parent, nfloat top)
		{
			nfloat x = 0;
			foreach (var cell in cells) {
				x += cell.LeftPadding;
				var native = cell.NativeView;
				if (native != null) {
					native.Frame = new CGRect (x, top + 2, cell.Width, Daldevel.UIGrid.UIGrid.RowHeight - 4);
					parent.AddSubview (native);
				}
				x += cell.Width + cell.RightPadding;
			}
		}
	}

	public abstract class UICell
	{
		protected UICell (float width)
		{
			Width = width;
		}

		public nfloat Width { get; set; }

		public nfloat LeftPadding { get; set; } = 4f;

		public nfloat RightPadding { get; set; } = 4f;

		/// <summary>The control of the cell (null for a space).</summary>
		public abstract NSView NativeView { get; }

		/// <summary>Binds a value of the cell's control (enabled, value, content...) to the key path of the object.</summary>
		public void Bind (string binding, NSObject observable, string keyPath, NSDictionary options)
		{
			NativeView?.Bind (binding, observable, keyPath, options);
		}
	}

	public class UILabelCell : UICell
	{
		public UILabelCell (string text, float width = 150f, bool alignRight = false) : base (width)
		{
			NativeTextField = new NSTextField {
				StringValue = text ?? string.Empty,
				Editable = false,
				Bordered = false,
				DrawsBackground = false,
				Alignment = alignRight ? NSTextAlignment.Right : NSTextAlignment.Left,
			};
		}

		public NSTextField NativeTextField { get; }

		public override NSView NativeView => NativeTextField;
	}

	public class UITextFieldCell : UICell
	{
		public UITextFieldCell (float width = 200f) : base (width)
		{
			NativeTextField = new NSTextField ();
		}

		public NSTextField NativeTextField { get; }

		public override NSView NativeView => NativeTextField;
	}

	public class UISpaceCell : UICell
	{
		public UISpaceCell (float width) : base (width)
		{
		}

		public override NSView NativeView => null;
	}

	public class UICheckBoxCell : UICell
	{
		public UICheckBoxCell (string title, float width = 300f) : base (width)
		{
			NativeButton = new NSButton { Title = title ?? string.Empty };
			NativeButton.SetButtonType (NSButtonType.Switch);
		}

		public NSButton NativeButton { get; }

		public override NSView NativeView => NativeButton;
	}

	public class UIButtonCell : UICell
	{
		public UIButtonCell (NSImage image, bool bordered = true) : base (24f)
		{
			NativeButton = new NSButton { Image = image, Title = string.Empty, Bordered = bordered };
			NativeButton.Activated += (sender, e) => Activated?.Invoke (this, e);
		}

		public UIButtonCell (string title, float width = 100f) : base (width)
		{
			NativeButton = new NSButton { Title = title ?? string.Empty };
			NativeButton.Activated += (sender, e) => Activated?.Invoke (this, e);
		}

		public event EventHandler Activated;

		public NSButton NativeButton { get; }

		public override NSView NativeView => NativeButton;
	}

	public class UIPopUpButtonCell : UICell
	{
		public UIPopUpButtonCell (float width = 200f) : base (width)
		{
			NativePopUpButton = new NSPopUpButton ();
		}

		public NSPopUpButton NativePopUpButton { get; }

		public override NSView NativeView => NativePopUpButton;
	}
}
