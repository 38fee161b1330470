using System;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoEditorView")]
	public class TodoEditorView : BaseView
	{
		public TodoEditorView (nint handle) : base (handle)
		{
		}

        /// <summary>
        /// Called when the view is loaded from a nib archive.
        /// </summary>
        [Export ("initWithCoder:")]
        public TodoEditorView (NSCoder coder) : base(coder)
        {            
        }
    }
}
