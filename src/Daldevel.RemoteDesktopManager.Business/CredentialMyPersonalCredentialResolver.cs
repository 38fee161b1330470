namespace Daldevel.RemoteDesktopManager.Business
{
	public class CredentialMyPersonalCredentialResolver
	{
		public CredentialMyPersonalCredentialResolver(Connection credentials)
		{
			this.Credentials = credentials;
		}

		/// <summary>The credential entry; null when the user has saved none.</summary>
		public Connection Credentials { get; private set; }

		public bool IsConfigured
		{
			get { return this.Credentials != null && !string.IsNullOrEmpty(this.Credentials.Credentials.UserName); }
		}

		public string UserName
		{
			get { return this.Credentials != null ? this.Credentials.Credentials.UserName : string.Empty; }
		}

		public string Domain
		{
			get { return this.Credentials != null ? this.Credentials.Credentials.Domain : string.Empty; }
		}

		public string Password
		{
			get { return this.Credentials != null ? this.Credentials.Credentials.Password : string.Empty; }
		}
	}
}
