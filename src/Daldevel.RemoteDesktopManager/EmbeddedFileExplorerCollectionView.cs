using System;
using AppKit;
using Client.Controls;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedFileExplorerCollectionView")]
	public class EmbeddedFileExplorerCollectionView : NSCollectionView
	{
		private readonly EditActions _actions = new EditActions();

		public EmbeddedFileExplorerCollectionView()
		{
		}

		public EmbeddedFileExplorerCollectionView(CGRect frame)
			: base(frame)
		{
		}

		public EmbeddedFileExplorerCollectionView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedFileExplorerCollectionView(NSCoder coder)
			: base(coder)
		{
		}

		/// <summary>Whether a right click first selects the item under the mouse (as a left click would).</summary>
		public bool SelectOnRightClick { get; set; }

		public event EventHandler OnDoubleClick;

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);

			if (theEvent != null && theEvent.ClickCount == 2)
			{
				OnDoubleClick?.Invoke(this, EventArgs.Empty);
			}
		}

		public override void RightMouseDown(NSEvent theEvent)
		{
			if (SelectOnRightClick)
			{
				// the selecting click, then the menu
				base.MouseDown(theEvent);
			}

			base.RightMouseDown(theEvent);
		}

		public void SetDeleteAction(Action<NSObject> action, Func<bool> validate) => _actions.SetDelete(action, validate);

		public void SetCopyAction(Action<NSObject> action, Func<bool> validate) => _actions.SetCopy(action, validate);

		public void SetPasteAction(Action<NSObject> action, Func<bool> validate) => _actions.SetPaste(action, validate);

		public void SetMoveAction(Action<NSObject> action, Func<bool> validate) => _actions.SetMove(action, validate);

		[Export(EditActions.DeleteSelector)]
		public void Delete(NSObject sender) => _actions.Delete(sender);

		[Export(EditActions.CopySelector)]
		public void Copy(NSObject sender) => _actions.Copy(sender);

		[Export(EditActions.PasteSelector)]
		public void Paste(NSObject sender) => _actions.Paste(sender);

		[Export(EditActions.MoveSelector)]
		public void Move(NSObject sender) => _actions.Move(sender);

		[Export("validateMenuItem:")]
		public bool ValidateMenuItem(NSMenuItem item) => _actions.Validate(item) ?? true;
	}
}
