/*
 * Shows log text in a read-only text view inside a dialog. The dialog gets three extra buttons:
 * Copy, Clear log and Open. The constructor stores the text, the file path and two flags.
 * AwakeFromNib then builds the buttons and fills the view, so AdditionalDialogControls only holds
 * real buttons after AwakeFromNib has run. Clear deletes the log file on disk. Open reveals that
 * file in Finder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ViewLogFileViewController")]
    public class ViewLogFileViewController : BaseViewController
    {
		/// <summary>
		/// Backing field for the tvLog outlet.
		/// </summary>
		RDMTextView LogFrame;

        /// <summary>
        /// When false, the Clear log button is created disabled.
        /// </summary>
        readonly bool _clear;
        readonly string _fileName;
        readonly bool _scroll;
        NSButton _btnCopy;
        NSButton _btnClear;
        NSButton _btnOpenInFile;
		string _text;

        public ViewLogFileViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ViewLogFileViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The text is the content to display, and fileName is the file that Clear deletes and Open
        /// reveals. When scrollToEnd is true, the view is scrolled to the last character.
        /// </summary>
        public ViewLogFileViewController(string text, string fileName, bool scrollToEnd, bool canClear) : base("ViewLogFileViewController", NSBundle.MainBundle)
        {
            Text = text;
            _scroll = scrollToEnd;
            _clear = canClear;
            _fileName = fileName;
        }

        [Outlet]
        RDMTextView tvLog
        {
            get { return LogFrame; }
            set { LogFrame = value; }
        }

		private void ReleaseDesignerOutlets ()
		{
			
		}

        public override IEnumerable <NSControl> AdditionalDialogControls 
            => new [] { _btnCopy, _btnClear, _btnOpenInFile };

        #region Properties

        [Export ("applicationImage")]
        public NSImage ApplicationImage => Managers.ImageManager.ApplicationLarge.ToNSImage();

        [Export ("applicationName")]
        public string ApplicationName => Kernel.ApplicationService.ApplicationName;

        public string Text
        {
            get => _text;
            private set { _text = value; }
        }

        public new ViewLogFileView View => (ViewLogFileView) base.View;

        #endregion

        #region Override methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            //Buttons
            _btnCopy = new NSButton { Title = UIResources.butCopy, BezelStyle = NSBezelStyle.Rounded, Bordered = true, Font = NSFont.SystemFontOfSize(13) };
            _btnCopy.SetButtonType(NSButtonType.MomentaryPushIn);
            _btnCopy.Activated += BtnCopy_OnClick;

			// The Clear button is enabled or disabled here, at creation, from the constructor's
			// canClear flag.
			_btnClear = new NSButton { Title = UIResources.butClearLog, Enabled = _clear, BezelStyle = NSBezelStyle.Rounded, Bordered = true, Font = NSFont.SystemFontOfSize(13) };
            _btnClear.SetButtonType(NSButtonType.MomentaryPushIn);
            _btnClear.Activated += BtnClear_OnClick;

            _btnOpenInFile = new NSButton { Title = UIResources.butOpen, BezelStyle = NSBezelStyle.Rounded, Bordered = true, Font = NSFont.SystemFontOfSize(13) };
            _btnOpenInFile.SetButtonType(NSButtonType.MomentaryPushIn);
            _btnOpenInFile.Activated += BtnOpenInFile_OnClick;

            // In a dialog, OK is renamed Close and Cancel is hidden, so the log can only be
            // dismissed.
            if (this.DialogHost != null)
            {
                DialogHost.OKButton.Title = UIResources.butClose;
                DialogHost.CancelButton.Hidden = true;
            }

            this.tvLog.Value = this.Text;
            this.tvLog.Editable = false;

            // An unbounded container that doesn't follow the view's width turns off wrapping, so
            // long log lines scroll horizontally instead of breaking.
            tvLog.HorizontallyResizable = true;
            tvLog.TextContainer.ContainerSize = new CGSize(float.MaxValue,float.MaxValue);
            tvLog.TextContainer.WidthTracksTextView = false;
            tvLog.SelectAll(this);
            if (_scroll)
            {
                // A zero-length range at Text.Length points just past the last character, which
                // scrolls the view to the end of the log.
                tvLog.ScrollRangeToVisible (new NSRange(Text.Length, 0));
                tvLog.NeedsDisplay = true;
            }
        }

        #endregion

        #region Events

        void BtnCopy_OnClick(object sender, EventArgs e)
        {
		    // This copies the Text property, not what the view shows now, so after Clear it still
		    // copies the text the dialog opened with.
		    var success = Kernel.ClipboardService.Copy(Text);
        }

        void BtnClear_OnClick(object sender, EventArgs e)
        {
            // If the file is already gone, the view keeps its text.
            if(!File.Exists (_fileName))
                return;

            // The file is deleted first, and only then is the view emptied; the Text property
            // stays unchanged.
            File.Delete (_fileName);
			tvLog.Value = string.Empty;
			tvLog.NeedsDisplay = true;
        }

        void BtnOpenInFile_OnClick(object sender, EventArgs e)
        {
            FileHelper.RevealInFinder (_fileName);
        }

        #endregion
    }
}
