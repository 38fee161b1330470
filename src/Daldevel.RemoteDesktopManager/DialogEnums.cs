namespace Daldevel.RemoteDesktopManager
{
	/// <summary>What to do with an entry that already exists.</summary>
	public enum DuplicateAction
	{
		Cancel,
		Ignore,
		CloneConnection,
		CloneConnectionAll,
		Overwrite,
		OverwriteAll,
	}

	/// <summary>Who a second factor is configured for: the data source, or the user alone.</summary>
	public enum TwoFactorUsageMode
	{
		DataSource,
		UserOnly,
	}

	/// <summary>How Duo authenticates on a device.</summary>
	public enum DuoCapability
	{
		Push,
		Phone,
		Sms,
		Passcode,
	}

	/// <summary>What the online data source sign-in is for.</summary>
	public enum RDMOLoginMode
	{
		Login,
		CreateAccount,
		Unlock,
	}

	/// <summary>Which address of an AWS instance the entries made for it use.</summary>
	public enum AwsHostType
	{
		PublicDnsName,
		PrivateDnsName,
		PublicIpAddress,
		PrivateIpAddress,
	}

	/// <summary>What the Sticky Password login returns.</summary>
	public interface IStickyPasswordLoginResult
	{
		bool Canceled { get; set; }

		string Username { get; set; }

		string Password { get; set; }
	}

	/// <summary>What the Sticky Password entry picker returns.</summary>
	public interface ISelectStickyPasswordEntryResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string Id { get; set; }
	}
}

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>The wait shown while the agent starts: canceled once the user stops waiting or the delay is over.</summary>
	public interface IWaitingForAgent
	{
		bool Canceled { get; }

		void Hide();
	}
}
