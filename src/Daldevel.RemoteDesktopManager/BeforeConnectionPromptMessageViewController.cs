/*
 * Backs the prompt shown before a connection opens. The prompt text comes from the connection's
 * events and is exported as "question" for binding, and the expected passcode is kept privately.
 * The OK button is accepted only when the text typed in the passcode field matches that passcode.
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
	[Register("BeforeConnectionPromptMessageViewController")]
	public class BeforeConnectionPromptMessageViewController : BaseViewController
	{
		#region Fields

		/// <summary>
		/// Passcode to compare against; it is set only by the ConnectionEvents constructor.
		/// </summary>
		private readonly string _passcode;

		#endregion

		#region Properties

		[Export("question")]
		public string Question { get; set; }

		public new BeforeConnectionPromptMessageView View
		{
			get
			{
				return (BeforeConnectionPromptMessageView)base.View;
			}
		}

		#endregion

		#region Constructors

		public BeforeConnectionPromptMessageViewController(IntPtr handle) : base(handle)
		{

		}

		[Export("initWithCoder:")]
		public BeforeConnectionPromptMessageViewController(NSCoder coder) : base(coder)
		{

		}

		/// <summary>
		/// Loads the nib named after this class from the main bundle and copies the prompt message
		/// and passcode from the connection events.
		/// </summary>
		public BeforeConnectionPromptMessageViewController(ConnectionEvents connectionEvents) : base(nameof(BeforeConnectionPromptMessageViewController), NSBundle.MainBundle)
		{
			Question = connectionEvents.BeforeConnectionPromptMessage;
			_passcode = connectionEvents.BeforeConnectionPassCode;
		}
		#endregion

		#region Methods

		[Export("applicationImage")]
		public NSImage ApplicationImage
		{
			get
			{
				return ImageManager.ApplicationLarge.ToNSImage();
			}
		}
		#endregion

		#region Outlets

		/// <summary>
		/// Text field from the nib in which the user types the passcode.
		/// </summary>
		[Outlet]
		private NSTextField txtPasscode { get; set; }
		#endregion

		void ReleaseDesignerOutlets()
		{
			if (txtPasscode != null)
			{
				txtPasscode.Dispose();
				txtPasscode = null;
			}
		}

		public override bool OnBeforeOKClick()
		{
			// string.Equals does an ordinal, case-sensitive match, so "abc" against "ABC" returns
			// false, and the base OnBeforeOKClick is not reached.
			if (!_passcode.Equals(txtPasscode.StringValue))
				return false;
			return base.OnBeforeOKClick();
		}
	}
}
