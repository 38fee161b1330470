using System;
using System.Collections.Generic;
using AppKit;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionMetaInformationViewController")]
	public class ConnectionMetaInformationViewController : ConnectionModelViewController
	{
		private readonly bool isEditable;

		#region Constructors

		public ConnectionMetaInformationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionMetaInformationViewController(NSCoder coder) : base(coder)
		{
		}

		/// <param name="isEditable">The text may be changed by the user (it is not saved back: the entry's editor does that).</param>
		public ConnectionMetaInformationViewController(bool isEditable) : base("ConnectionMetaInformationView")
		{
			this.isEditable = isEditable;
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextView tvInformation { get; set; }

		#endregion

		/// <summary>
		/// The shown object, as the dashboards bind it: an entry model shows that entry.
		/// </summary>
		public override NSObject RepresentedObject
		{
			get { return base.RepresentedObject; }
			set
			{
				base.RepresentedObject = value;
				ConnectionModel = value as ConnectionModel;
			}
		}

		/// <summary>
		/// The lines shown for the current entry.
		/// </summary>
		public string InformationText { get; private set; } = string.Empty;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (tvInformation != null)
			{
				tvInformation.Editable = isEditable;
			}

			ShowInformation();
		}

		protected override void ConnectionDidChange()
		{
			base.ConnectionDidChange();
			ShowInformation();
		}

		private void ShowInformation()
		{
			var connection = ConnectionModel != null ? ConnectionModel.Connection : null;
			InformationText = connection != null ? BuildInformation(connection) : string.Empty;

			if (tvInformation != null)
			{
				tvInformation.Value = InformationText;
			}
		}

		/// <summary>
		/// One "label: value" line for each piece of information the entry has.
		/// </summary>
		public static string BuildInformation(Connection connection)
		{
			var meta = connection.MetaInformation;
			if (meta == null)
			{
				return string.Empty;
			}

			var lines = new List<string>();
			Action<string, string> add = (label, value) =>
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					lines.Add(string.Format("{0}: {1}", label, value.Trim()));
				}
			};

			add(UIResources.lblTags, meta.Keywords);
			if (meta.Expiration.HasValue)
			{
				add(UIResources.lblExpiration, meta.Expiration.Value.ToShortDateString());
			}

			add(UIResources.lblContactName, string.Join(" ", new[] { meta.FirstName, meta.LastName }).Trim());
			add(UIResources.lblCompany, meta.Company);
			add(UIResources.lblEmailAddress, meta.Email);
			add(UIResources.lblWebsite, meta.Website);
			add(UIResources.lblDomainName, meta.Domain);
			add(UIResources.lblIPAddress, meta.IP);
			add(UIResources.lblMACAddress, meta.MAC);
			add(UIResources.gbOS, meta.OS);
			add(UIResources.lblVendor, meta.Vendor);
			add(UIResources.lblSerialNumber, meta.SerialNumber);
			add(UIResources.gbMemory, meta.Memory);

			return string.Join(Environment.NewLine, lines);
		}
	}
}
