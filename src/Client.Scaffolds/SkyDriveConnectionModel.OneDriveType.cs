using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Client.Scaffolds
{
	public partial class SkyDriveConnectionModel
	{
		[Export("OneDriveTypeValue")]
		public EnumValueModel OneDriveTypeValue
		{
			get { return new EnumValueModel(this.SkyDriveConnection.OneDriveType); }

			set
			{
				if (value != null)
					this.Change("OneDriveTypeValue", () => this.SkyDriveConnection.OneDriveType = (OneDriveType)value.Value);
			}
		}
	}
}
