using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SkipStopReplaceViewController")]
	public class SkipStopReplaceViewController : BaseViewController
	{
		private string _name;
		private bool _showApplyToAll;
		private bool _applyToAll;

		#region Constructors

		public SkipStopReplaceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SkipStopReplaceViewController(NSCoder coder) : base(coder)
		{
		}

		public SkipStopReplaceViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SkipStopReplaceViewController(string name, bool showApplyToAll) : base(nameof(SkipStopReplaceViewController), NSBundle.MainBundle)
		{
			Name = name;
			ShowApplyToAll = showApplyToAll;
		}

		#endregion

		[Export("name")]
		public string Name
		{
			get { return _name; }
			set
			{
				WillChangeValue("name");
				_name = value;
				DidChangeValue("name");
			}
		}

		[Export("showApplyToAll")]
		public bool ShowApplyToAll
		{
			get { return _showApplyToAll; }
			set
			{
				WillChangeValue("showApplyToAll");
				_showApplyToAll = value;
				DidChangeValue("showApplyToAll");
			}
		}

		public FileMovingAction Action { get; set; }

		[Export("applyToAll")]
		public bool ApplyToAll
		{
			get { return _applyToAll; }
			set
			{
				WillChangeValue("applyToAll");
				_applyToAll = value;
				DidChangeValue("applyToAll");
			}
		}
	}
}
