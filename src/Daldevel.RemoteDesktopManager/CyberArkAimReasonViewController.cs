/*
 * Controller for a nib-loaded prompt that asks for a reason text. It sets its header image and
 * title after outlets connect and keeps the entered reason in a key-value observable property for
 * bindings.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{

	[Register("CyberArkAimReasonViewController")]
	public class CyberArkAimReasonViewController : BaseViewController
	{
		private String _reason;
		[Export("reason")]
		public String Reason
		{
			get
			{
				return this._reason;
			}

			set
			{
				// The change notifications around the assignment let controls bound to the
				// "reason" key refresh; setting the field alone would not notify them.
				this.WillChangeValue("reason");
				this._reason = value;
				this.DidChangeValue("reason");
			}
		}

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		public CyberArkAimReasonViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkAimReasonViewController (NSCoder coder) : base(coder)
		{
		}

		public CyberArkAimReasonViewController () : base("CyberArkAimReasonView", NSBundle.MainBundle)
		{
		}

		/// <summary>
		/// Typed view accessor; the cast throws if the nib's root view is of another class.
		/// </summary>
		public new CyberArkAimReasonView View
		{
			get
			{
				return (CyberArkAimReasonView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			this.hvHeaderView.Image = ImageResources.CredentialCyberArkAimLarge;
			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_CyberArkAim;
		}

		void ReleaseDesignerOutlets()
		{
			if (this.hvHeaderView != null)
			{
				this.hvHeaderView.Dispose();
				this.hvHeaderView = null;
			}
		}
	}

}
