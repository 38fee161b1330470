namespace Client.Scaffolds
{
	using System;
	using AppKit;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel
	{
		private RootConnectionModel root;

		// The custom image of the entry, stored as the image's bytes.
		[Export("Image")]
		[Export("image")]
		public NSImage Image
		{
			get
			{
				var bytes = this.Connection.Image;
				return bytes == null || bytes.Length == 0 ? null : new NSImage(NSData.FromArray(bytes));
			}

			set
			{
				this.Change("Image", () =>
				{
					this.Connection.Image = value?.Data?.ToArray();
					this.Connection.HasImage = this.Connection.Image != null;
				});
			}
		}

		[Export("Root")]
		public RootConnectionModel Root
		{
			get
			{
				if (this.root == null || this.root.RootConnection != this.Connection.Root)
					this.root = new RootConnectionModel(this.Connection.Root);
				return this.root;
			}
		}

		// The text of a text document kept in the data source.
		[Export("TextAttributedString")]
		public NSAttributedString TextAttributedString
		{
			get { return new NSAttributedString(System.Text.Encoding.UTF8.GetString(this.Connection.Document.Data ?? new byte[0])); }
			set { this.Change("TextAttributedString", () => this.Connection.Document.Data = System.Text.Encoding.UTF8.GetBytes(value?.Value ?? string.Empty)); }
		}
	}

	public class RootConnectionModel : ObservableModel
	{
		public RootConnectionModel(RootConnection rootConnection)
		{
			this.RootConnection = rootConnection ?? new RootConnection();
		}

		public RootConnection RootConnection { get; private set; }

		[Export("Domain")]
		[Export("domain")]
		public string Domain
		{
			get { return this.RootConnection.Domain; }
			set { this.Change("Domain", () => this.RootConnection.Domain = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.RootConnection.Password; }
			set { this.Change("Password", () => this.RootConnection.Password = value); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.RootConnection.UserName; }
			set { this.Change("UserName", () => this.RootConnection.UserName = value); }
		}
	}
}
