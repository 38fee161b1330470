using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringSelectTemplateViewController")]
	public class RefactoringSelectTemplateViewController : BaseViewController
	{
		private string _templateID;
		private bool _addTemplateSubConnections;
		private bool _clearCurrentSubConnections;
		private bool _keepCredentials;
		private bool _keepDescription;
		private bool _keepGroup;
		private bool _keepHost;
		private bool _keepInformation;
		private bool _keepVPN;
		private bool _keepCustomImage;

		#region Constructors

		public RefactoringSelectTemplateViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringSelectTemplateViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringSelectTemplateViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringSelectTemplateViewController() : base(nameof(RefactoringSelectTemplateViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("templateID")]
		public string TemplateID
		{
			get { return _templateID; }
			set
			{
				WillChangeValue("templateID");
				_templateID = value;
				DidChangeValue("templateID");
			}
		}

		[Export("addTemplateSubConnections")]
		public bool AddTemplateSubConnections
		{
			get { return _addTemplateSubConnections; }
			set
			{
				WillChangeValue("addTemplateSubConnections");
				_addTemplateSubConnections = value;
				DidChangeValue("addTemplateSubConnections");
			}
		}

		[Export("clearCurrentSubConnections")]
		public bool ClearCurrentSubConnections
		{
			get { return _clearCurrentSubConnections; }
			set
			{
				WillChangeValue("clearCurrentSubConnections");
				_clearCurrentSubConnections = value;
				DidChangeValue("clearCurrentSubConnections");
			}
		}

		[Export("keepCredentials")]
		public bool KeepCredentials
		{
			get { return _keepCredentials; }
			set
			{
				WillChangeValue("keepCredentials");
				_keepCredentials = value;
				DidChangeValue("keepCredentials");
			}
		}

		[Export("keepDescription")]
		public bool KeepDescription
		{
			get { return _keepDescription; }
			set
			{
				WillChangeValue("keepDescription");
				_keepDescription = value;
				DidChangeValue("keepDescription");
			}
		}

		[Export("keepGroup")]
		public bool KeepGroup
		{
			get { return _keepGroup; }
			set
			{
				WillChangeValue("keepGroup");
				_keepGroup = value;
				DidChangeValue("keepGroup");
			}
		}

		[Export("keepHost")]
		public bool KeepHost
		{
			get { return _keepHost; }
			set
			{
				WillChangeValue("keepHost");
				_keepHost = value;
				DidChangeValue("keepHost");
			}
		}

		[Export("keepInformation")]
		public bool KeepInformation
		{
			get { return _keepInformation; }
			set
			{
				WillChangeValue("keepInformation");
				_keepInformation = value;
				DidChangeValue("keepInformation");
			}
		}

		[Export("keepVPN")]
		public bool KeepVPN
		{
			get { return _keepVPN; }
			set
			{
				WillChangeValue("keepVPN");
				_keepVPN = value;
				DidChangeValue("keepVPN");
			}
		}

		[Export("keepCustomImage")]
		public bool KeepCustomImage
		{
			get { return _keepCustomImage; }
			set
			{
				WillChangeValue("keepCustomImage");
				_keepCustomImage = value;
				DidChangeValue("keepCustomImage");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return !string.IsNullOrEmpty(TemplateID);
		}
	}
}
