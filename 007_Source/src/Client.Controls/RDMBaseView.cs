// A container view that shows one child view at a time (pushed and popped), for preference and dashboard panes.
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
