using System;
using AppKit;
using Foundation;

namespace Client.Controls
{
	public class EditActions
	{
		public const string DeleteSelector = "delete:";
		public const string CopySelector = "copy:";
		public const string PasteSelector = "paste:";
		public const string MoveSelector = "moveItems:";

		private Action<NSObject> _delete;
		private Func<bool> _canDelete;
		private Action<NSObject> _copy;
		private Func<bool> _canCopy;
		private Action<NSObject> _paste;
		private Func<bool> _canPaste;
		private Action<NSObject> _move;
		private Func<bool> _canMove;

		public void SetDelete(Action<NSObject> action, Func<bool> validate)
		{
			_delete = action;
			_canDelete = validate;
		}

		public void SetCopy(Action<NSObject> action, Func<bool> validate)
		{
			_copy = action;
			_canCopy = validate;
		}

		public void SetPaste(Action<NSObject> action, Func<bool> validate)
		{
			_paste = action;
			_canPaste = validate;
		}

		public void SetMove(Action<NSObject> action, Func<bool> validate)
		{
			_move = action;
			_canMove = validate;
		}

		public void Delete(NSObject sender) => Run(_delete, _canDelete, sender);

		public void Copy(NSObject sender) => Run(_copy, _canCopy, sender);

		public void Paste(NSObject sender) => Run(_paste, _canPaste, sender);

		public void Move(NSObject sender) => Run(_move, _canMove, sender);

		/// <summary>Whether the menu item of one of the four actions is enabled; null for another item.</summary>
		public bool? Validate(NSMenuItem item)
		{
			switch (item?.Action?.Name)
			{
				case DeleteSelector:
					return CanRun(_delete, _canDelete);
				case CopySelector:
					return CanRun(_copy, _canCopy);
				case PasteSelector:
					return CanRun(_paste, _canPaste);
				case MoveSelector:
					return CanRun(_move, _canMove);
				default:
					return null;
			}
		}

		private static bool CanRun(Action<NSObject> action, Func<bool> validate)
		{
			return action != null && (validate == null || validate());
		}

		private static void Run(Action<NSObject> action, Func<bool> validate, NSObject sender)
		{
			if (CanRun(action, validate))
			{
				action(sender);
			}
		}
	}
}
