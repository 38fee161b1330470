using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	public enum RDMChildViewAnimationEffect
	{
		None,
		Push
	}

	[Register("RDMBaseView")]
	public class RDMBaseView : Client.BaseView
	{
		#region Fields

		private readonly Stack<NSView> _children = new Stack<NSView>();
		private readonly NSTextField _textField = NSTextField.CreateLabel(string.Empty);
		private readonly NSProgressIndicator _progressIndicator = new NSProgressIndicator();
		private NSString _text = NSString.Empty;
		private bool _showProgressIndicator;

		#endregion

		#region Constructors

		public RDMBaseView()
		{
		}

		public RDMBaseView(CGRect frame)
			: base(frame)
		{
		}

		public RDMBaseView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMBaseView(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The status text shown in the middle of the view (connecting, disconnected, an error); empty hides it.
		/// </summary>
		public NSString Text
		{
			get { return _text; }
			set
			{
				_text = value ?? NSString.Empty;
				_textField.StringValue = _text.ToString();
				ShowStatus(_textField, !string.IsNullOrEmpty(_textField.StringValue));
			}
		}

		/// <summary>A spinning indicator shown with the status text while something is under way.</summary>
		public bool ShowProgressIndicator
		{
			get { return _showProgressIndicator; }
			set
			{
				_showProgressIndicator = value;
				ShowStatus(_progressIndicator, value);
				if (value)
				{
					_progressIndicator.StartAnimation(this);
				}
				else
				{
					_progressIndicator.StopAnimation(this);
				}
			}
		}

		/// <summary>The colour behind the session's picture.</summary>
		public NSColor BackgroundColour { get; set; } = NSColor.Black;

		/// <summary>The view draws itself only, not its subviews, while set.</summary>
		public bool PreventDrawingWithSubViews { get; set; }

		/// <summary>Raised once the user has finished resizing the view.</summary>
		public event Action DidEndLiveResize;

		/// <summary>
		/// Raised with a key equivalent (a shortcut) the view receives; a handler that takes it returns true.
		/// </summary>
		public event Func<NSEvent, bool> DidPerformKeyEquivalent;

		/// <summary>The child view shown, or null.</summary>
		public NSView CurrentChildView
		{
			get
			{
				return _children.Count > 0 ? _children.Peek() : null;
			}
		}

		#endregion

		#region Methods

		/// <summary>This view has the keyboard focus of its window.</summary>
		public bool IsFirstResponder()
		{
			return Window != null && Window.FirstResponder == this;
		}

		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();
			DidEndLiveResize?.Invoke();
		}

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			var handlers = DidPerformKeyEquivalent;
			if (handlers != null)
			{
				foreach (Func<NSEvent, bool> handler in handlers.GetInvocationList())
				{
					if (handler(theEvent))
					{
						return true;
					}
				}
			}

			return base.PerformKeyEquivalent(theEvent);
		}

		private void ShowStatus(NSView view, bool show)
		{
			if (show && view.Superview != this)
			{
				view.Frame = Bounds;
				view.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				AddSubview(view);
			}
			else if (!show && view.Superview == this)
			{
				view.RemoveFromSuperview();
			}
		}

		/// <summary>Shows <paramref name="view"/> filling this view, above the current child.</summary>
		public void PushChildView(NSView view, RDMChildViewAnimationEffect effect)
		{
			if (view == null)
			{
				return;
			}

			CurrentChildView?.RemoveFromSuperview();
			view.Frame = Bounds;
			view.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			AddSubview(view);
			_children.Push(view);
		}

		/// <summary>Removes the current child (showing the previous one), then calls <paramref name="completed"/>.</summary>
		public void PopChildView(RDMChildViewAnimationEffect effect, Action completed = null)
		{
			if (_children.Count > 0)
			{
				_children.Pop().RemoveFromSuperview();

				var previous = CurrentChildView;
				if (previous != null)
				{
					previous.Frame = Bounds;
					AddSubview(previous);
				}
			}

			completed?.Invoke();
		}

		#endregion
	}
}
