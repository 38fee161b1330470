using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RenameTabViewController")]
	public class RenameTabViewController : NSViewController
	{
		private readonly NSPopover popover;
		private readonly string initialName;

		#region Constructors

		public RenameTabViewController(IntPtr handle) : base(handle)
		{
			Canceled = true;
		}

		[Export("initWithCoder:")]
		public RenameTabViewController(NSCoder coder) : base(coder)
		{
			Canceled = true;
		}

		public RenameTabViewController(NSPopover popover, string name) : base("RenameTabViewController", NSBundle.MainBundle)
		{
			this.popover = popover;
			initialName = name ?? string.Empty;
			Canceled = true;
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextField txtName { get; set; }

		[Outlet]
		NSButton btnOk { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }

		#endregion

		/// <summary>
		/// True unless the user confirmed the new name.
		/// </summary>
		public bool Canceled { get; private set; }

		/// <summary>
		/// The name typed in the field.
		/// </summary>
		public string Name
		{
			get { return txtName != null ? txtName.StringValue : initialName; }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			foreach (var control in new NSView[] { txtName, btnOk, btnCancel })
			{
				if (control != null && control.Superview == null)
				{
					View.AddSubview(control);
				}
			}

			if (txtName != null)
			{
				txtName.StringValue = initialName ?? string.Empty;
				txtName.Activated += (sender, e) => Confirm();
			}

			if (btnOk != null)
			{
				btnOk.Title = Properties.UIResources.butOk;
				btnOk.Activated += (sender, e) => Confirm();
			}

			if (btnCancel != null)
			{
				btnCancel.Title = Properties.UIResources.butCancel;
				btnCancel.Activated += (sender, e) => Cancel();
			}
		}

		private void Confirm()
		{
			Canceled = false;
			popover?.PerformClose(this);
		}

		private void Cancel()
		{
			Canceled = true;
			popover?.PerformClose(this);
		}
	}
}
