using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("RDMOutlineView")]
	public class RDMOutlineView : NSOutlineView
	{
		private readonly EditActions _actions = new EditActions();

		public RDMOutlineView()
		{
		}

		public RDMOutlineView(CGRect frame)
			: base(frame)
		{
		}

		public RDMOutlineView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOutlineView(NSCoder coder)
			: base(coder)
		{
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
