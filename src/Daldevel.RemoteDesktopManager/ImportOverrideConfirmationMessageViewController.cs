/*
 * Drives a confirmation dialog whose host buttons read Yes and No, plus Yes to All and an extra
 * Cancel button unless only one element is involved. Whichever button is accepted sets Action to
 * the matching OverrideMessageAction value. The message and image are key-value-coded properties
 * exported to the nib. They are assigned in the constructor, and button titles are applied later
 * in AwakeFromNib, once a DialogHost may be attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportOverrideConfirmationMessageViewController")]
    public class ImportOverrideConfirmationMessageViewController : BaseViewController
	{
        private readonly NSButton butCancel = new NSButton();
        private string message;
        private bool onlyOneElement;
        private IEnumerable<NSControl> additionalDialogControls = Enumerable.Empty<NSControl>();
        /// <summary>
        /// Defaults to the application's large icon; the constructor replaces it only when a
        /// non-null image is passed.
        /// </summary>
        private NSImage image = ApplicationManager.Descriptor.ApplicationLarge.ToNSImage();

        public ImportOverrideConfirmationMessageViewController(IntPtr handle) : base (handle)
		{
            
		}

        [Export("initWithCoder:")]
        public ImportOverrideConfirmationMessageViewController(NSCoder coder) : base(coder)
        {

        }

        /// <summary>
        /// Loads the nib of the same name from the main bundle; onlyOneElement true skips creating
        /// the extra Cancel button.
        /// </summary>
        public ImportOverrideConfirmationMessageViewController(string message, IImage image = null, bool onlyOneElement = false) : base("ImportOverrideConfirmationMessageViewController", NSBundle.MainBundle)
		{
			this.Message = message;
			this.OnlyOneElement = onlyOneElement;
			if (image != null)
				this.Image = image.ToNSImage();

			// ConfigureButton runs only here, so changing OnlyOneElement afterwards never adds or
			// removes the Cancel button.
			if (this.OnlyOneElement)
				return;

            this.ConfigureButton();
		}

		new public ImportOverrideConfirmationMessageView View => (ImportOverrideConfirmationMessageView)base.View;

	    /// <summary>
	    /// Keeps its default value until one of the click handlers below runs.
	    /// </summary>
	    public OverrideMessageAction Action { get; private set; }
	    public override IEnumerable<NSControl> AdditionalDialogControls => this.additionalDialogControls;

		public bool OnlyOneElement
        {
            get { return this.onlyOneElement; }
            set { onlyOneElement = value; }
        }

		[Export("image")]
		private NSImage Image
		{
            get { return this.image; }
			set
			{
				// Bracketing the assignment with change notifications lets observers bound to
				// "image" pick up the new value; setting the field directly would skip them.
				WillChangeValue("image");
                this.image = value;
				DidChangeValue("image");
			}
		}

		[Export("message")]
		private string Message
		{
            get { return this.message; }
			set
			{
				WillChangeValue("message");
                this.message = value;
				DidChangeValue("message");
			}
		}

	    public override void AwakeFromNib()
	    {
            base.AwakeFromNib();

	        if (this.DialogHost != null)
	        {
                // With no host attached, the titles keep their nib defaults and Yes to All stays
                // in whatever visibility the host gives it.
                this.DialogHost.OKButton.Title = UIResources.butYes;
                this.DialogHost.CancelButton.Title = UIResources.butNo;
	            if (!this.OnlyOneElement)
	            {
	                this.DialogHost.OtherButtonVisible = true;
	                this.DialogHost.OtherButton.Title = UIResources.butYesToAll;
                }
	        }
	    }

	    public override bool OnBeforeOKClick()
	    {
            // When the base vetoes the click, false is returned and Action is left unchanged.
            if (!base.OnBeforeOKClick())
                return false;

            this.Action = OverrideMessageAction.Yes;

			return true;
		}

		 public override bool OnBeforeOtherClick()
		{
            if (!base.OnBeforeOtherClick())
                return false;

            this.Action = OverrideMessageAction.YesToAll;

			return true;
		}

		/// <summary>
		/// Handles the extra button, giving Cancel as distinct from No, and closes the host itself
		/// instead of going through a veto hook.
		/// </summary>
		public void butCancelClick(object sender, EventArgs e)
		{
            this.Action = OverrideMessageAction.Cancel;

            if (this.DialogHost != null)
                this.DialogHost.Close(System.Windows.Forms.DialogResult.Cancel);
		}

		/// <summary>
		/// The host's Cancel button is retitled No in AwakeFromNib, so this path records No rather
		/// than Cancel.
		/// </summary>
		protected override bool OnBeforeCancelClick()
		{
            if (!base.OnBeforeCancelClick())
                return false;

            this.Action = OverrideMessageAction.No;

            return true;
		}

		private void ConfigureButton()
        {
			butCancel.SetButtonType(NSButtonType.MomentaryPushIn);
            butCancel.Title = UIResources.butCancel;
            butCancel.BezelStyle = NSBezelStyle.Rounded;
            butCancel.Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			butCancel.Activated += butCancelClick;

            // Left as the initial empty sequence when OnlyOneElement is true, because this method
            // is not called then.
            this.additionalDialogControls = new[] { this.butCancel }.ToArray();
        }
	}
}
