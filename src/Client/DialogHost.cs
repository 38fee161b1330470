using System;
using System.Linq;
using System.Windows.Forms;
using CoreGraphics;
using Foundation;
using AppKit;

namespace Client
{
	public class DialogHost : NSObject
	{
		#region Constants

		private const float ButtonWidth = 96;
		private const float ButtonHeight = 32;
		private const float Margin = 12;
		private const float ButtonBarHeight = ButtonHeight + 2 * Margin;

		#endregion

		#region Fields

		private bool _modalRunning;

		#endregion

		#region Constructors

		public DialogHost(BaseViewController controller)
		{
			if (controller == null)
			{
				throw new ArgumentNullException(nameof(controller));
			}

			Controller = controller;
			DialogResult = DialogResult.None;

			OKButton = CreateButton(Daldevel.RemoteDesktopManager.Properties.UIResources.butOk, "\r");
			OKButton.Activated += (sender, e) => PressOK();

			CancelButton = CreateButton(Daldevel.RemoteDesktopManager.Properties.UIResources.butCancel, "\u001b");
			CancelButton.Activated += (sender, e) => PressCancel();

			OtherButton = CreateButton(string.Empty, string.Empty);
			OtherButton.Hidden = true;
			OtherButton.Activated += (sender, e) => PressOther();

			// The controller's nib is loaded (and AwakeFromNib called) once DialogHost is set,
			// so that the page can retitle, hide or bind the buttons.
			controller.DialogHost = this;
			controller.CalculatePreferredSize();

			var view = controller.View;
			var size = view.PreferredSize;

			Window = new NSWindow(new CGRect(0, 0, size.Width, size.Height + ButtonBarHeight), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
			Window.Title = controller.Title ?? string.Empty;

			var content = new NSView(new CGRect(0, 0, size.Width, size.Height + ButtonBarHeight));
			view.Frame = new CGRect(0, ButtonBarHeight, size.Width, size.Height);
			content.AddSubview(view);

			var x = size.Width - Margin - ButtonWidth;
			OKButton.Frame = new CGRect(x, Margin, ButtonWidth, ButtonHeight);
			x -= ButtonWidth;
			CancelButton.Frame = new CGRect(x, Margin, ButtonWidth, ButtonHeight);
			x -= ButtonWidth;
			OtherButton.Frame = new CGRect(x, Margin, ButtonWidth, ButtonHeight);
			content.AddSubview(OKButton);
			content.AddSubview(CancelButton);
			content.AddSubview(OtherButton);

			var left = Margin;
			foreach (var control in controller.AdditionalDialogControls ?? Enumerable.Empty<NSControl>())
			{
				if (control == null)
				{
					continue;
				}

				var frame = control.Frame;
				control.Frame = new CGRect(left, Margin, frame.Width > 0 ? frame.Width : ButtonWidth, frame.Height > 0 ? frame.Height : ButtonHeight);
				left += (float)control.Frame.Width + Margin;
				content.AddSubview(control);
			}

			Window.ContentView = content;
		}

		#endregion

		#region Properties

		public BaseViewController Controller { get; private set; }

		public NSWindow Window { get; private set; }

		public NSButton OKButton { get; private set; }

		public NSButton CancelButton { get; private set; }

		public NSButton OtherButton { get; private set; }

		public bool OtherButtonVisible
		{
			get
			{
				return !OtherButton.Hidden;
			}
			set
			{
				OtherButton.Hidden = !value;
			}
		}

		/// <summary>How the dialog ended: OK, Cancel, Retry for the Other button, None while open or when closed by Close().</summary>
		public DialogResult DialogResult { get; private set; }

		public bool IsClosed { get; private set; }

		#endregion

		#region Events

		/// <summary>Raised once the dialog has closed, with its result.</summary>
		public event Action<DialogResult> Closed;

		#endregion

		#region Methods

		/// <summary>Shows the dialog (as a sheet of <paramref name="parent"/> when given) and waits until it closes.</summary>
		public DialogResult Run(NSWindow parent)
		{
			var application = NSApplication.SharedApplication;

			_modalRunning = true;
			try
			{
				if (parent != null)
				{
					application.BeginSheet(Window, parent);
				}

				application.RunModalForWindow(Window);

				if (parent != null)
				{
					application.EndSheet(Window);
				}
			}
			finally
			{
				_modalRunning = false;
			}

			if (!IsClosed)
			{
				// Ended without a button (window closed or nobody answered): the same as Cancel.
				Close(DialogResult.Cancel);
			}

			return DialogResult;
		}

		public void Close()
		{
			Close(DialogResult.None);
		}

		public void Close(DialogResult dialogResult)
		{
			if (IsClosed)
			{
				return;
			}

			IsClosed = true;
			DialogResult = dialogResult;

			if (_modalRunning)
			{
				NSApplication.SharedApplication.StopModalWithCode((int)dialogResult);
			}

			Window.OrderOut(this);
			Controller.RaiseClose();
			Closed?.Invoke(dialogResult);
		}

		private void PressOK()
		{
			if (Controller.OnBeforeOKClick())
			{
				Close(DialogResult.OK);
			}
		}

		private void PressCancel()
		{
			if (Controller.RaiseBeforeCancelClick())
			{
				Close(DialogResult.Cancel);
			}
		}

		private void PressOther()
		{
			if (Controller.OnBeforeOtherClick())
			{
				Close(DialogResult.Retry);
			}
		}

		private static NSButton CreateButton(string title, string keyEquivalent)
		{
			return new NSButton
			{
				Title = title,
				KeyEquivalent = keyEquivalent,
				BezelStyle = NSBezelStyle.Rounded
			};
		}

		#endregion
	}
}
