/*
 * An AppKit view registered with the Objective-C runtime, created either from a native handle or
 * by decoding from a nib through initWithCoder:.
 */
using System;

using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BeforeConnectionPromptMessageView")]
	public class BeforeConnectionPromptMessageView : BaseView
	{
		#region Constructors

		public BeforeConnectionPromptMessageView(IntPtr handle) : base(handle)
		{

		}

		[Export("initWithCoder:")]
		public BeforeConnectionPromptMessageView(NSCoder coder) : base(coder)
		{

		}
		#endregion

		/// <summary>
		/// Releases nothing, because this view declares no outlets of its own.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
		}
	}
}
