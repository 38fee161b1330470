using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralVPNViewController")]
	public class BatchEditGeneralVPNViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideVPN;

		public BatchEditGeneralVPNViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralVPNViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralVPNViewController() : base(nameof(BatchEditGeneralVPNViewController))
		{
		}

		/// <summary>The box of the override.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.gbVPN, "overrideVPN");
		}

		[Export("overrideVPN")]
		public bool OverrideVPN
		{
			get { return this.overrideVPN; }
			set { this.SetOverride(ref this.overrideVPN, value, "overrideVPN"); }
		}

		/// <summary>Gives the entry a copy of the VPN settings of the model.</summary>
		public void SaveConnectionFromControls(Connection connection)
		{
			if (connection == null || this.ConnectionOverride == null)
			{
				return;
			}

			connection.VPN = this.ConnectionOverride.Connection.VPN.Clone();
		}
	}
}
