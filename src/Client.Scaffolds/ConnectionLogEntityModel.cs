namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class ConnectionLogEntityModel : ObservableModel
	{
		public ConnectionLogEntityModel(ConnectionLogEntity entity)
		{
			this.ConnectionLogEntity = entity ?? new ConnectionLogEntity();
		}

		public ConnectionLogEntity ConnectionLogEntity { get; private set; }

		[Export("ConnectionID")]
		public string ConnectionID => this.ConnectionLogEntity.ConnectionID?.ToString();

		[Export("ConnectionName")]
		public string ConnectionName => this.ConnectionLogEntity.ConnectionName;

		[Export("ConnectionUsername")]
		public string ConnectionUsername => this.ConnectionLogEntity.ConnectionUsername;

		[Export("Username")]
		public string Username => this.ConnectionLogEntity.Username;

		[Export("LoggedUserName")]
		public string LoggedUserName => this.ConnectionLogEntity.LoggedUserName;

		[Export("MachineName")]
		public string MachineName => this.ConnectionLogEntity.MachineName;

		[Export("Comment")]
		public string Comment => this.ConnectionLogEntity.Comment;

		[Export("StartDateTime")]
		public NSDate StartDateTime => ToNSDate(this.ConnectionLogEntity.StartDateTime);

		[Export("EndDateTime")]
		public NSDate EndDateTime => ToNSDate(this.ConnectionLogEntity.EndDateTime);

		/// <summary>
		/// Closed once the session has an end, else still open.
		/// </summary>
		[Export("MessageType")]
		public string MessageType
		{
			get
			{
				if (this.ConnectionLogEntity.StartDateTime == null && this.ConnectionLogEntity.EndDateTime == null)
					return null;

				return (this.ConnectionLogEntity.EndDateTime.HasValue ? ConnectionLogMessage.Closed : ConnectionLogMessage.OpenSession).ToString();
			}
		}

		/// <summary>
		/// Time from the start to the end of the session (to now while it is open), as h:mm:ss.
		/// </summary>
		[Export("DurationText")]
		public string DurationText
		{
			get
			{
				if (this.ConnectionLogEntity.StartDateTime == null)
					return string.Empty;

				DateTime end = this.ConnectionLogEntity.EndDateTime ?? DateTime.Now;
				TimeSpan duration = end - this.ConnectionLogEntity.StartDateTime.Value;
				if (duration < TimeSpan.Zero)
					duration = TimeSpan.Zero;

				return string.Format("{0}:{1:mm\\:ss}", (int)duration.TotalHours, duration);
			}
		}

		private static NSDate ToNSDate(DateTime? value)
		{
			if (value == null)
				return null;

			return (NSDate)DateTime.SpecifyKind(value.Value, value.Value.Kind == DateTimeKind.Unspecified ? DateTimeKind.Local : value.Value.Kind);
		}
	}
}
