namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager;
	using Foundation;

	public partial class VNCConnectionModel
	{
		[Export("VNCSelectDisplayValue")]
		public EnumValueModel VNCSelectDisplayValue
		{
			get
			{
				VncSelectDisplayType displayType;
				if (!Enum.TryParse(this.VNCConnection.SelectDisplayMode ?? string.Empty, true, out displayType))
				{
					displayType = VncSelectDisplayType.Default;
				}

				return new EnumValueModel(displayType);
			}

			set
			{
				if (value != null)
					this.Change("VNCSelectDisplayValue", () => this.VNCConnection.SelectDisplayMode = ((VncSelectDisplayType)value.Value).ToString());
			}
		}
	}
}
