namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class GoogleDriveConnectionModel
	{
		[Export("LocalPath")]
		[Export("localPath")]
		public string LocalPath
		{
			get { return this.GoogleDriveConnection.LocalPath; }
			set { this.Change("LocalPath", () => this.GoogleDriveConnection.LocalPath = value); }
		}
	}

	public partial class JumpDesktopConnectionModel
	{
		[Export("JumpDesktopProtocolValue")]
		public EnumValueModel JumpDesktopProtocolValue
		{
			get { return new EnumValueModel(this.JumpDesktopConnection.Protocol); }

			set
			{
				if (value != null)
					this.Change("JumpDesktopProtocolValue", () => this.JumpDesktopConnection.Protocol = (JumpDesktopProtocol)value.Value);
			}
		}
	}

	public partial class ProxyTunnelConnectionModel
	{
		public void SetProxyType(ProxyTunnelType proxyType)
		{
			this.Change("ProxyType", () => this.ProxyTunnelConnection.ProxyType = proxyType);
		}
	}

	public partial class VNCConnectionModel
	{
		[Export("VNCAuthentificationTypeValue")]
		public EnumValueModel VNCAuthentificationTypeValue
		{
			get { return new EnumValueModel(this.VNCConnection.AuthentificationType); }

			set
			{
				if (value != null)
					this.Change("VNCAuthentificationTypeValue", () => this.VNCConnection.AuthentificationType = (VNCAuthentificationType)value.Value);
			}
		}

		[Export("VNCPreferredEncodingValue")]
		public EnumValueModel VNCPreferredEncodingValue
		{
			get { return new EnumValueModel(this.VNCConnection.PreferredEncoding); }

			set
			{
				if (value != null)
					this.Change("VNCPreferredEncodingValue", () => this.VNCConnection.PreferredEncoding = (PreferredEncodingEnum)value.Value);
			}
		}
	}

	public partial class VPNConnectionModel
	{
		[Export("CredentialSourceModeValue")]
		public EnumValueModel CredentialSourceModeValue
		{
			get { return new EnumValueModel(this.VPNConnection.CredentialSourceMode); }

			set
			{
				if (value != null)
				{
					this.WillChangeValue("CredentialSourceMode");
					this.Change("CredentialSourceModeValue", () => this.VPNConnection.CredentialSourceMode = (CredentialSourceMode)value.Value);
					this.DidChangeValue("CredentialSourceMode");
				}
			}
		}

		public void SetForceLocalhostWithDynamicPort(DefaultBoolean value)
		{
			this.Change("ForceLocalhostWithDynamicPort", () => this.VPNConnection.ForceLocalhostWithDynamicPort = value);
		}
	}
}
