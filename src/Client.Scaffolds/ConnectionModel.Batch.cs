namespace Client.Scaffolds
{
	using System;
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	// The values the batch edit's sections give the entries that the other pieces of the model do not hold.
	public partial class ConnectionModel
	{
		private NSArray<EnumValueModel> availableDefaultBooleans;
		private NSArray<EnumValueModel> availableUserNameFormats;

		[Export("DisplayMonitor")]
		public int DisplayMonitor
		{
			get { return this.Connection.DisplayMonitor; }
			set { this.Change("DisplayMonitor", () => this.Connection.DisplayMonitor = value); }
		}

		[Export("OpenCommentIsRequired")]
		public bool OpenCommentIsRequired
		{
			get { return this.Connection.Events.OpenCommentIsRequired; }
			set { this.Change("OpenCommentIsRequired", () => this.Connection.Events.OpenCommentIsRequired = value); }
		}

		[Export("OpenCommentPrompt")]
		public string OpenCommentPrompt
		{
			get { return this.Connection.Events.OpenCommentPrompt; }
			set { this.Change("OpenCommentPrompt", () => this.Connection.Events.OpenCommentPrompt = value); }
		}

		[Export("WarnIfAlreadyOpened")]
		public bool WarnIfAlreadyOpened
		{
			get { return this.Connection.Events.WarnIfAlreadyOpened; }
			set { this.Change("WarnIfAlreadyOpened", () => this.Connection.Events.WarnIfAlreadyOpened = value); }
		}

		[Export("CloseCommentIsRequired")]
		public bool CloseCommentIsRequired
		{
			get { return this.Connection.Events.CloseCommentIsRequired; }
			set { this.Change("CloseCommentIsRequired", () => this.Connection.Events.CloseCommentIsRequired = value); }
		}

		[Export("CloseCommentPrompt")]
		public string CloseCommentPrompt
		{
			get { return this.Connection.Events.CloseCommentPrompt; }
			set { this.Change("CloseCommentPrompt", () => this.Connection.Events.CloseCommentPrompt = value); }
		}

		[Export("AvailableDefaultBooleans")]
		public NSArray<EnumValueModel> AvailableDefaultBooleans
		{
			get { return this.availableDefaultBooleans ?? (this.availableDefaultBooleans = EnumValues(typeof(DefaultBoolean))); }
		}

		[Export("AllowMultipleConnectionsValue")]
		public EnumValueModel AllowMultipleConnectionsValue
		{
			get { return this.AvailableDefaultBooleans.OfType<EnumValueModel>().FirstOrDefault(m => m.Value == (int)this.Connection.MetaInformation.AllowMultipleConnections); }
			set { this.Change("AllowMultipleConnectionsValue", () => this.Connection.MetaInformation.AllowMultipleConnections = (DefaultBoolean)(value?.Value ?? 0)); }
		}

		[Export("AvailableUserNameFormats")]
		public NSArray<EnumValueModel> AvailableUserNameFormats
		{
			get { return this.availableUserNameFormats ?? (this.availableUserNameFormats = EnumValues(typeof(ConnectionUserNameFormat))); }
		}

		[Export("UserNameFormatValue")]
		public EnumValueModel UserNameFormatValue
		{
			get { return this.AvailableUserNameFormats.OfType<EnumValueModel>().FirstOrDefault(m => m.Value == (int)this.Connection.UserNameFormat); }
			set { this.Change("UserNameFormatValue", () => this.Connection.UserNameFormat = (ConnectionUserNameFormat)(value?.Value ?? 0)); }
		}

		private static NSArray<EnumValueModel> EnumValues(Type type)
		{
			return NSArray<EnumValueModel>.FromNSObjects(Enum.GetValues(type).Cast<object>().Select(v => new EnumValueModel(v)).ToArray());
		}
	}
}
