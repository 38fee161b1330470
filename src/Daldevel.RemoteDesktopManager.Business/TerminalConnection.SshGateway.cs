namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class TerminalConnection
	{
		public CredentialSourceMode SSHGatewayCredentialSource { get; set; } = CredentialSourceMode.Specify;

		public string SSHGatewayUsername { get; set; } = string.Empty;

		public string SSHGatewayPassword { get; set; } = string.Empty;

		public string SSHGatewayCredentialConnectionID { get; set; } = string.Empty;

		public string SSHGatewayCredentialConnectionGroup { get; set; } = string.Empty;

		public string SSHGatewayCredentialDynamicDescription { get; set; } = string.Empty;

		public string SSHGatewayCredentialDynamicValue { get; set; } = string.Empty;

		/// <summary>Whether the terminal goes back to the bottom of its output on new text; Default is on.</summary>
		public DefaultBoolean ResetScrollOnDisplay { get; set; }

		/// <summary>The colors of the terminal when the entry has its own palette (ColorMode CreateCustomPalette).</summary>
		public TerminalColorList CustomColorList { get; set; }

		/// <summary>Where the credentials of the SSH gateway come from, with those typed in the entry.</summary>
		public CredentialModeInfo GetSSHGatewayCredentialModeInfo()
		{
			return new CredentialModeInfo
			{
				CredentialSource = this.SSHGatewayCredentialSource,
				UserName = this.SSHGatewayUsername,
				Password = this.SSHGatewayPassword,
				CredentialConnectionID = this.SSHGatewayCredentialConnectionID,
				CredentialConnectionGroup = this.SSHGatewayCredentialConnectionGroup,
				CredentialDynamicDescription = this.SSHGatewayCredentialDynamicDescription,
				CredentialDynamicValue = this.SSHGatewayCredentialDynamicValue,
			};
		}

		/// <summary>The private key of the SSH gateway as the entry holds it; null when it names none.</summary>
		public DataPrivateKey ToSSHGatewayPrivateKey()
		{
			if (this.SSHGatewayPrivateKeyType == PrivateKeyType.NoKey)
			{
				return null;
			}

			return new DataPrivateKey
			{
				PrivateKeyType = this.SSHGatewayPrivateKeyType,
				PrivateKeyData = this.SSHGatewayPrivateKeyData,
				PrivateKeyFileName = this.SSHGatewayPrivateKeyFileName,
				PrivateKeyPassPhrase = this.SSHGatewayPrivateKeyPassPhrase,
				PrivateKeyPromptForPassPhrase = this.SSHGatewayPrivateKeyPromptForPassPhrase,
			};
		}

		/// <summary>The entry's own palette, the default colors until one is saved.</summary>
		public TerminalColorList GetColorList()
		{
			if (this.CustomColorList == null)
			{
				this.CustomColorList = new TerminalColorList();
			}

			return this.CustomColorList;
		}
	}
}
