using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace Client
{
	[Register("BaseViewController")]
	public class BaseViewController : NSViewController
	{
		#region Constructors

		public BaseViewController()
		{
			Initialize();
		}

		public BaseViewController(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public BaseViewController(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		public BaseViewController(string nibName)
			: this(nibName, NSBundle.MainBundle)
		{
		}

		public BaseViewController(string nibName, NSBundle bundle)
			: base(nibName, bundle)
		{
			Initialize();
		}

		#endregion

		#region Properties

		/// <summary>The dialog that shows this controller; null while it is not shown as a dialog.</summary>
		public DialogHost DialogHost { get; internal set; }

		public bool IsDialog
		{
			get
			{
				return DialogHost != null;
			}
		}

		public new BaseView View
		{
			get
			{
				return (BaseView)base.View;
			}
			set
			{
				base.View = value;
			}
		}

		/// <summary>Controls the dialog puts beside its buttons (bottom left).</summary>
		public virtual IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region Virtuals

		/// <summary>Called by every constructor, before the view is loaded.</summary>
		protected virtual void Initialize()
		{
		}

		/// <summary>Sets View.PreferredSize before the dialog is laid out.</summary>
		public virtual void CalculatePreferredSize()
		{
		}

		/// <summary>Validates and saves before OK closes the dialog; false keeps it open.</summary>
		public virtual bool OnBeforeOKClick()
		{
			return true;
		}

		/// <summary>Called before Cancel closes the dialog; false keeps it open.</summary>
		protected virtual bool OnBeforeCancelClick()
		{
			return true;
		}

		/// <summary>Called before the third button closes the dialog; false keeps it open.</summary>
		public virtual bool OnBeforeOtherClick()
		{
			return true;
		}

		/// <summary>Called once the dialog has closed.</summary>
		protected virtual void OnClose()
		{
		}

		internal bool RaiseBeforeCancelClick()
		{
			return OnBeforeCancelClick();
		}

		internal void RaiseClose()
		{
			OnClose();
		}

		#endregion
	}
}
