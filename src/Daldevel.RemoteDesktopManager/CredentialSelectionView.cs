/*
 * Native view registered as "CredentialSelectionView". It adds only the handle and coder
 * constructors needed to create it from a nib or from an existing native object.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Services;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CredentialSelectionView")]
	public class CredentialSelectionView : BaseView
	{
		public CredentialSelectionView (IntPtr handle) : base (handle)
		{
		}
		[Export ("initWithCoder:")]
		public CredentialSelectionView (NSCoder coder) : base (coder)
		{
		}

		void UnsueAppkitDisposeSafeAttribute_Dummy_Method ()
		{
		}
	}
}
