using Foundation;

namespace Client.Scaffolds
{
	public partial class CredentialsConnectionModel
	{
		private bool isMyDefaultPrivateKeyMode;

		/// <summary>The page edits the user's default private key rather than an entry's credentials.</summary>
		[Export("IsMyDefaultPrivateKeyMode")]
		public bool IsMyDefaultPrivateKeyMode
		{
			get { return this.isMyDefaultPrivateKeyMode; }
			set { this.Change("IsMyDefaultPrivateKeyMode", () => this.isMyDefaultPrivateKeyMode = value); }
		}
	}
}
