namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class EmailServerSettingsModel : ObservableModel
	{
		private readonly Func<string> getPort;
		private readonly Action<string> setPort;

		public EmailServerSettingsModel(Func<string> getPort, Action<string> setPort)
		{
			this.getPort = getPort;
			this.setPort = setPort;
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get
			{
				int port;
				return int.TryParse(this.getPort(), out port) ? port : 0;
			}
			set { this.Change("Port", () => this.setPort(value > 0 ? value.ToString() : string.Empty)); }
		}
	}

	public partial class DataEntryConnectionModel
	{
		private EmailServerSettingsModel pop3Settings;
		private EmailServerSettingsModel imapSettings;
		private EmailServerSettingsModel smtpSettings;

		[Export("POP3Settings")]
		public EmailServerSettingsModel POP3Settings
		{
			get { return this.pop3Settings ?? (this.pop3Settings = new EmailServerSettingsModel(() => this.DataEntryConnection.EmailPOP3Port, v => this.DataEntryConnection.EmailPOP3Port = v)); }
		}

		[Export("IMAPSettings")]
		public EmailServerSettingsModel IMAPSettings
		{
			get { return this.imapSettings ?? (this.imapSettings = new EmailServerSettingsModel(() => this.DataEntryConnection.EmailIMAPPort, v => this.DataEntryConnection.EmailIMAPPort = v)); }
		}

		[Export("SMTPSettings")]
		public EmailServerSettingsModel SMTPSettings
		{
			get { return this.smtpSettings ?? (this.smtpSettings = new EmailServerSettingsModel(() => this.DataEntryConnection.EmailSMTPPort, v => this.DataEntryConnection.EmailSMTPPort = v)); }
		}
	}
}
