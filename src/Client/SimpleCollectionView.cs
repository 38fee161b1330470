using System;
using AppKit;
using Core.Graphics;
using Foundation;

namespace Client
{
	[Register("SimpleCollectionView")]
	public class SimpleCollectionView : NSCollectionView
	{
		#region Constructors

		public SimpleCollectionView()
		{
		}

		public SimpleCollectionView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SimpleCollectionView(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		#region Properties

		/// <summary>Each item view is bound to its represented object when made (true by default).</summary>
		public bool AutoBindItem { get; set; } = true;

		/// <summary>The images the items' image indexes point into.</summary>
		public ImageList Images { get; set; }

		#endregion

		#region Events

		/// <summary>An item was double-clicked.</summary>
		public event EventHandler OnDoubleClick;

		#endregion

		#region Methods

		/// <summary>Raised by an item view on a double click.</summary>
		public void RaiseDoubleClick()
		{
			OnDoubleClick?.Invoke(this, EventArgs.Empty);
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);

			if (theEvent != null && theEvent.ClickCount == 2)
			{
				RaiseDoubleClick();
			}
		}

		#endregion
	}
}
