/*
 * Prompts for a session recording file name. A controller built from the named nib holds a fixed
 * file name and exposes fullFileName, fileName and prefix to Cocoa key-value coding. Setting the
 * prefix raises change notifications and recomputes FullFileName as the prefix followed by the
 * file name, and that setter notifies its own observers in turn. AwakeFromNib fills in the header
 * and first shows the name without a prefix.
 */
using System;
using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SessionRecordingFileNamePromptView")]
	public class SessionRecordingFileNamePromptView : Client.BaseView
	{
		public SessionRecordingFileNamePromptView(nint handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SessionRecordingFileNamePromptView(NSCoder coder) : base (coder)
		{
		}
	}

	[Register ("SessionRecordingFileNamePromptViewController")]
	public class SessionRecordingFileNamePromptViewController : Client.BaseViewController
	{
		private readonly string _fileName;
		private string _fullFileName;
		private string _prefix;
		private HeaderView _hvHeader;

		#region Constructors

		public SessionRecordingFileNamePromptViewController(nint handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SessionRecordingFileNamePromptViewController(NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// This is the only constructor that sets _fileName; controllers created from a handle or a
		/// coder keep it null.
		/// </summary>
		public SessionRecordingFileNamePromptViewController(string customFileName) : base ("SessionRecordingFileNamePromptView", NSBundle.MainBundle)
		{
			_fileName = customFileName;
		}

		#endregion


		[Export("fullFileName")]
		public string FullFileName
		{
			get
			{
				return _fullFileName;
			}
			set
			{
				// The Will/DidChange pair around the assignment lets anything observing
				// fullFileName see the new value.
				WillChangeValue("fullFileName");
				_fullFileName = value;
				DidChangeValue("fullFileName");
			}
		}
		[Export("fileName")]
		private string _FileName
		{
			get
			{
				return _fileName;
			}
		}
		[Export("prefix")]
		private string _Prefix
		{
			get
			{
				return _prefix;            
			}
			set
			{
				WillChangeValue("prefix");
				_prefix = value;
				DidChangeValue("prefix");
				// Recomputes after the notifications. For example, a prefix of "Srv1_" and a name
				// of "rec" give "Srv1_rec"; a null prefix concatenates as empty.
				FileNameChanged();
			}
		}

		public new SessionRecordingFileNamePromptView View
		{
			get
			{
				return (SessionRecordingFileNamePromptView) base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeader.Title = UIResources.FrmSessionRecordingCustomPrompt_WizardTitle;
			hvHeader.Image = ImageResources.RibbonRecordLarge;

			FullFileName = _fileName;
		}

        private void FileNameChanged()
        {
			FullFileName = _Prefix + _FileName;
        }

		[Outlet]
		private HeaderView hvHeader
		{
			get
			{
				return _hvHeader;
			}
			set
			{
				_hvHeader = value;
			}
		}

		private void ReleaseDesignerOutlets()
		{
			if (hvHeader != null)
			{
				hvHeader.Dispose();
				hvHeader = null;
			}
		}
    }
}
