using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AttachmentViewController")]
	public class AttachmentViewController : BaseViewController
	{
		private bool _isNew;
		private string _fileName;

		#region Constructors

		public AttachmentViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AttachmentViewController(NSCoder coder) : base(coder)
		{
		}

		public AttachmentViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public AttachmentViewController(AttachmentItem attachment, bool isNew, string fileName = "") : base(nameof(AttachmentViewController), NSBundle.MainBundle)
		{
			Attachment = attachment;
			IsNew = isNew;
			FileName = fileName;
		}

		#endregion

		public AttachmentItem Attachment { get; set; }

		[Export("isNew")]
		public bool IsNew
		{
			get { return _isNew; }
			set
			{
				WillChangeValue("isNew");
				_isNew = value;
				DidChangeValue("isNew");
			}
		}

		[Export("fileName")]
		public string FileName
		{
			get { return _fileName; }
			set
			{
				WillChangeValue("fileName");
				_fileName = value;
				DidChangeValue("fileName");
			}
		}

		/// <summary>The attachment takes the file chosen, whose content is saved with it.</summary>
		public override bool OnBeforeOKClick()
		{
			Attachment.Filename = FileName;
			return base.OnBeforeOKClick();
		}
	}
}
