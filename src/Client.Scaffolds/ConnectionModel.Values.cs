namespace Client.Scaffolds
{
	using System;
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel
	{
		// Values of CredentialConnectionID that name a source instead of a credential entry.
		public const string InheritedCredentialID = "{00000000-0000-0000-0000-000000000001}";
		public const string PersonalCredentialID = "{00000000-0000-0000-0000-000000000002}";
		public const string PrivateVaultCredentialID = "{00000000-0000-0000-0000-000000000003}";

		private static readonly CredentialSourceMode[] CredentialModes =
		{
			Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Connection,
			Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Inherit,
			Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Linked,
			Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PersonalCredentials,
			Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PrivateVault,
		};

		private NSArray<EnumValueModel> availableCredentialModes;
		private NSArray<EnumValueModel> availableDisplayModes;

		[Export("AvailableCredentialModes")]
		public NSArray<EnumValueModel> AvailableCredentialModes
		{
			get
			{
				if (this.availableCredentialModes == null)
					this.availableCredentialModes = NSArray<EnumValueModel>.FromNSObjects(CredentialModes.Select(m => new EnumValueModel(m)).ToArray());
				return this.availableCredentialModes;
			}
		}

		[Export("AvailableDisplayModes")]
		public NSArray<EnumValueModel> AvailableDisplayModes
		{
			get
			{
				if (this.availableDisplayModes == null)
					this.availableDisplayModes = NSArray<EnumValueModel>.FromNSObjects(Enum.GetValues(typeof(ConnectionDisplayMode)).Cast<object>().Select(m => new EnumValueModel(m)).ToArray());
				return this.availableDisplayModes;
			}
		}

		// Where the entry takes its credentials from, read from and written to CredentialConnectionID.
		[Export("CredentialSourceMode")]
		public CredentialSourceMode CredentialSourceMode
		{
			get
			{
				var id = this.Connection.CredentialConnectionID;
				if (string.IsNullOrEmpty(id))
					return Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Connection;
				if (id == InheritedCredentialID)
					return Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Inherit;
				if (id == PersonalCredentialID)
					return Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PersonalCredentials;
				if (id == PrivateVaultCredentialID)
					return Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PrivateVault;
				return Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Linked;
			}

			set
			{
				string id;
				switch (value)
				{
					case Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Inherit:
						id = InheritedCredentialID;
						break;
					case Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PersonalCredentials:
						id = PersonalCredentialID;
						break;
					case Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.PrivateVault:
						id = PrivateVaultCredentialID;
						break;
					case Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Linked:
						// Keeps the linked entry when there is one; the editor picks it next.
						id = this.CredentialSourceMode == Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Linked ? this.Connection.CredentialConnectionID : Guid.Empty.ToString();
						break;
					default:
						id = string.Empty;
						break;
				}

				this.WillChangeValue("CredentialSourceModeValue");
				this.Change("CredentialSourceMode", () => this.CredentialConnectionID = id);
				this.DidChangeValue("CredentialSourceModeValue");
			}
		}

		[Export("CredentialSourceModeValue")]
		public EnumValueModel CredentialSourceModeValue
		{
			get
			{
				var mode = (int)this.CredentialSourceMode;
				return this.AvailableCredentialModes.OfType<EnumValueModel>().FirstOrDefault(m => m.Value == mode);
			}

			set
			{
				if (value != null)
					this.CredentialSourceMode = (CredentialSourceMode)value.Value;
			}
		}

		[Export("DisplayModeValue")]
		public EnumValueModel DisplayModeValue
		{
			get
			{
				var mode = (int)this.Connection.DisplayMode;
				return this.AvailableDisplayModes.OfType<EnumValueModel>().FirstOrDefault(m => m.Value == mode);
			}

			set
			{
				if (value == null)
					return;
				this.WillChangeValue("DisplayMode");
				this.Change("DisplayModeValue", () => this.Connection.DisplayMode = (ConnectionDisplayMode)value.Value);
				this.DidChangeValue("DisplayMode");
			}
		}
	}
}
