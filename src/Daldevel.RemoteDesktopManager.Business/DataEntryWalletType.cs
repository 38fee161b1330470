namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataEntryWalletType
	{
		DriverLicense,
		SocialSecurityNumber,
		MembershipCard,

		/// <summary>The same card as SocialSecurityNumber, as the wallet editor names it.</summary>
		SocialSecurity = SocialSecurityNumber,

		/// <summary>The same card as MembershipCard, as the wallet editor names it.</summary>
		Membership = MembershipCard,
	}
}
