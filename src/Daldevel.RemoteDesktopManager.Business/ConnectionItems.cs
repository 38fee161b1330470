namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	public partial class ConnectionPlayList
	{
		public string Description { get; set; } = string.Empty;

		public string Image { get; set; } = string.Empty;

		public string ImageMD5 { get; set; } = string.Empty;

		public ConnectionPlayListItem[] List { get; set; }

		public string Name { get; set; } = string.Empty;

		public int WaitTime { get; set; }
	}

	[Serializable]
	public partial class ConnectionPlayListItem
	{
		public Guid ConnectionID { get; set; }

		public Guid DataSourceID { get; set; }
	}

	[Serializable]
	public partial class PasswordHistory
	{
	}

	[Serializable]
	public partial class PasswordListItem
	{
		public string Description { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public DateTime? ExpirationDateTime { get; set; }

		public bool Expire { get; set; }

		public string Host { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string[] Roles { get; set; }

		public int SortPriority { get; set; }

		public string User { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class WebCustomAutoFillHtmlItem
	{
		public string FormID { get; set; } = string.Empty;

		public string HtmlControlID { get; set; } = string.Empty;

		public string InputType { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public bool Prompt { get; set; }

		public string SecureValue { get; set; } = string.Empty;

		public string Value { get; set; } = string.Empty;
	}
}
