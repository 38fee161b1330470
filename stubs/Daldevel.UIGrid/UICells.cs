// Stands in for the cells of Daldevel.UIGrid: one control each (check box, label, text field, space, button, pop-up
// button), its width and paddings in its row; a binding asked of a cell is a binding of its control.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel
{
	public abstract class UICell : NSObject
	{
		protected UICell(NSView view, float width)
		{
			View = view;
			Width = width;
		}

		/// <summary>The control of the cell.</summary>
		public NSView View { get; private set; }

		/// <summary>The width of the cell; 0: the control's own width.</summary>
		public float Width { get; set; }

		public float LeftPadding { get; set; } = 4f;

		public float RightPadding { get; set; } = 4f;

		public override void Bind(string binding, NSObject observable, string keyPath, NSDictionary options)
		{
			View.Bind(binding, observable, keyPath, options);
		}
	}

	public class UICheckBoxCell : UICell
	{
		public UICheckBoxCell(string title, float width = 0f)
			: base(new NSButton { Title = title ?? string.Empty }, width)
		{
			NativeButton.SetButtonType(NSButtonType.Switch);
		}

		public NSButton NativeButton
		{
			get { return (NSButton)View; }
		}
	}

	public class UILabelCell : UICell
	{
		public UILabelCell(string text, float width, bool alignRight)
			: base(NSTextField.CreateLabel(text ?? string.Empty), width)
		{
			((NSTextField)View).Alignment = alignRight ? NSTextAlignment.Right : NSTextAlignment.Left;
		}
	}

	public class UITextFieldCell : UICell
	{
		public UITextFieldCell(float width)
			: base(new NSTextField(), width)
		{
		}

		public NSTextField NativeTextField
		{
			get { return (NSTextField)View; }
		}
	}

	public class UISpaceCell : UICell
	{
		public UISpaceCell(float width)
			: base(new NSView(), width)
		{
		}
	}

	public class UIButtonCell : UICell
	{
		public UIButtonCell(NSImage image, bool bordered)
			: base(new NSButton { Image = image, Bordered = bordered }, 0f)
		{
			NativeButton.Activated += (sender, e) => Activated?.Invoke(this, e);
		}

		public NSButton NativeButton
		{
			get { return (NSButton)View; }
		}

		/// <summary>The button was pressed.</summary>
		public event EventHandler Activated;
	}

	public class UIPopUpButtonCell : UICell
	{
		public UIPopUpButtonCell(float width)
			: base(new NSPopUpButton(), width)
		{
		}

		public NSPopUpButton NativePopUpButton
		{
			get { return (NSPopUpButton)View; }
		}
	}
}
