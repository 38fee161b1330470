namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ScreenConnectConnectionModel
	{
		[Export("SessionTypeValue")]
		[Export("SessionType")]
		public EnumValueModel SessionTypeValue
		{
			get { return new EnumValueModel(this.ScreenConnectConnection.SessionType); }

			set
			{
				if (value != null)
					this.Change("SessionType", () => this.ScreenConnectConnection.SessionType = (SessionType)value.Value);
			}
		}

		[Export("VersionValue")]
		[Export("Version")]
		public EnumValueModel VersionValue
		{
			get
			{
				ScreenConnectVersion version;
				if (!Enum.TryParse(this.ScreenConnectConnection.Version, true, out version))
				{
					version = ScreenConnectVersion.Auto;
				}

				return new EnumValueModel(version);
			}

			set
			{
				if (value != null)
					this.Change("Version", () => this.ScreenConnectConnection.Version = ((ScreenConnectVersion)value.Value).ToString());
			}
		}
	}
}
