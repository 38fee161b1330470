using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace Client
{
	[Register("BaseView")]
	public class BaseView : NSView
	{
		#region Fields

		private CGSize? _preferredSize;

		#endregion

		#region Constructors

		public BaseView()
		{
			Initialize();
		}

		public BaseView(CGRect frame)
			: base(frame)
		{
			Initialize();
		}

		public BaseView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseView(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		#endregion

		#region Events

		/// <summary>Raised once the view has been put in a window (or taken out of it).</summary>
		public event Action DidMoveToWindow;

		#endregion

		#region Properties

		/// <summary>The size the hosting dialog or tab gives this view; its frame size until set.</summary>
		public CGSize PreferredSize
		{
			get
			{
				return _preferredSize ?? Frame.Size;
			}
			set
			{
				_preferredSize = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>Where a view sets itself up once created (from a nib or in code); a view that needs it overrides this.</summary>
		protected virtual void Initialize()
		{
		}

		#endregion

		#region NSView

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();

			DidMoveToWindow?.Invoke();
		}

		#endregion
	}
}
