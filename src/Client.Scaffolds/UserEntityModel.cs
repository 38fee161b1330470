namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Foundation;

	public class UserEntityModel : ObservableModel
	{
		public UserEntityModel(UserEntity userEntity)
		{
			this.UserEntity = userEntity ?? new UserEntity();
			this.UserSecurity = new UserSecurityModel(this.UserEntity.UserSecurity);
		}

		public UserEntity UserEntity { get; private set; }

		[Export("UserAccount")]
		public UserAccountEntity UserAccount
		{
			get { return this.UserEntity.UserAccount; }
		}

		[Export("UserProfile")]
		public UserProfileEntity UserProfile
		{
			get { return this.UserEntity.UserProfile; }
		}

		[Export("UserSecurity")]
		public UserSecurityModel UserSecurity { get; private set; }
	}
}
