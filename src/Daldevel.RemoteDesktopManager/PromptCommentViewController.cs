using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PromptCommentViewController")]
	public class PromptCommentViewController : BaseViewController
	{
		private string _comment;

		private readonly string _title;

		#region Constructors

		public PromptCommentViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PromptCommentViewController(NSCoder coder) : base(coder)
		{
		}

		public PromptCommentViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PromptCommentViewController(string title, Core.Graphics.IImage image) : base(nameof(PromptCommentViewController), NSBundle.MainBundle)
		{
			_title = title;
			Image = image;
		}

		#endregion

		public Core.Graphics.IImage Image { get; set; }

		[Export("comment")]
		public string Comment
		{
			get { return _comment; }
			set
			{
				WillChangeValue("comment");
				_comment = value;
				DidChangeValue("comment");
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (!string.IsNullOrEmpty(_title))
			{
				Title = _title;
			}
		}
	}
}
