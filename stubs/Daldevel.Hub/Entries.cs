// Stands in for the entry kinds of the maker's Hub interoperability library: one class a kind, holding the fields
// the program fills when it sends its entries to a Hub vault.
using System;
using System.Collections.Generic;

namespace Daldevel.Hub.Interoperability.Entities.Entries
{
	/// <summary>How a website entry matches the address of the page the browser extension is on.</summary>
	public enum MatchDetectionType
	{
		StartingWith,
		Host,
	}

	public class RDP : HubEntry
	{
		public bool AdminMode { get; set; }

		public string AzureInstanceID { get; set; }

		public string AzureRoleName { get; set; }

		public string HostName { get; set; }

		public int RDPType { get; set; }

		public int Port { get; set; }

		public bool EnableNetworkLevelAuthentication { get; set; }
	}

	public class CommandLine : HubEntry
	{
		public string EmbeddedWaitTime { get; set; }

		public string Host { get; set; }

		public string ProcessName { get; set; }

		public string Run { get; set; }

		public bool UseDefaultWorkingDirectory { get; set; }

		public string WorkingDirectory { get; set; }
	}

	public class VNC : HubEntry
	{
		public string Host { get; set; }

		public int Port { get; set; }

		public bool UseVNCPwd { get; set; }
	}

	public class Website : HubEntry
	{
		public bool ExtEnabled { get; set; }

		public string Url { get; set; }

		public MatchDetectionType MatchDetectionType { get; set; }
	}

	public class SSHShell : HubEntry
	{
		public bool AlwaysAskForPassword { get; set; }

		public string Host { get; set; }

		public int HostPort { get; set; }

		public int ProxyMode { get; set; }

		public string ProxyCommand { get; set; }

		public int ProxyDnsLookup { get; set; }

		public string ProxyExcludedHosts { get; set; }

		public string ProxyHost { get; set; }

		public int ProxyHostPort { get; set; }

		public bool ProxyIncludeLocaleHostConnection { get; set; }

		public string ProxyPassword { get; set; }

		public int ProxyType { get; set; }

		public string ProxyUsername { get; set; }
	}

	public class Telnet : HubEntry
	{
		public string Host { get; set; }

		public int HostPort { get; set; }

		public bool AlwaysAskForPassword { get; set; }

		public string ProxyCommand { get; set; }

		public int ProxyDnsLookup { get; set; }

		public string ProxyExcludedHosts { get; set; }

		public string ProxyHost { get; set; }

		public int ProxyPort { get; set; }

		public bool ProxyIncludeLocaleHostConnection { get; set; }

		public string ProxyPassword { get; set; }

		public int ProxyType { get; set; }

		public string ProxyUsername { get; set; }
	}

	/// <summary>One forwarded port of an SSH tunnel.</summary>
	public class PropPortForward
	{
		public string Destination { get; set; }

		public int DestinationPort { get; set; }

		public int Mode { get; set; }

		public string Source { get; set; }

		public int SourcePort { get; set; }
	}

	public class SSHTunnel : HubEntry
	{
		public string Host { get; set; }

		public int HostPort { get; set; }

		public PropPortForward PortForward { get; set; }

		public bool AlwaysAskForPassword { get; set; }
	}

	public class SSHPortForward : HubEntry
	{
		public string Host { get; set; }

		public int HostPort { get; set; }

		public List<PropPortForward> PortForwards { get; set; } = new List<PropPortForward>();

		public bool AlwaysAskForPassword { get; set; }
	}

	public class Credential : HubEntry
	{
	}

	public class Host : HubEntry
	{
		public string Hostname { get; set; }
	}

	public class Wayk : HubEntry
	{
		public int PrefAuthType { get; set; }

		public string Target { get; set; }
	}

	public class Alarm : HubEntry
	{
		public string AlarmCode { get; set; }

		public string EmpCode { get; set; }

		public string EmpName { get; set; }
	}

	public class BankingInformation : HubEntry
	{
		public string AccountOwner { get; set; }

		public string AccountType { get; set; }

		public string Address { get; set; }

		public string BankBranch { get; set; }

		public string BankName { get; set; }

		public string Contact { get; set; }

		public string PIN { get; set; }

		public string Phone { get; set; }

		public string RoutingNumber { get; set; }

		public string SWIFT { get; set; }
	}

	public class CreditCard : HubEntry
	{
		public string CardNumber { get; set; }

		public string CardOwner { get; set; }

		public string CardType { get; set; }

		public string CustomerPhone { get; set; }

		public string InternationalPhone { get; set; }

		public string IssuingBank { get; set; }

		public string PIN { get; set; }

		public string Password { get; set; }

		public string SecureCode { get; set; }

		public DateTime ValidFrom { get; set; }

		public DateTime ValidUntil { get; set; }

		public string ValidationCode { get; set; }

		public string VerifiedBy { get; set; }
	}

	public class DriverLicense : HubEntry
	{
		public string LicenseNumber { get; set; }
	}

	public class SIN : HubEntry
	{
		public string PropSIN { get; set; }
	}

	public class Membership : HubEntry
	{
		public string PropMembership { get; set; }
	}

	public class EmailAccount : HubEntry
	{
		public string AccountName { get; set; }

		public string EmailAddress { get; set; }

		public string SMIME { get; set; }

		public int POP3Auth { get; set; }

		public string POP3HostName { get; set; }

		public string POP3Password { get; set; }

		public string POP3Port { get; set; }

		public string POP3SSL3 { get; set; }

		public string POP3Username { get; set; }

		public int IMAPAuth { get; set; }

		public string IMAPHostName { get; set; }

		public string IMAPPassword { get; set; }

		public string IMAPPort { get; set; }

		public string IMAPSSL3 { get; set; }

		public string IMAPUsername { get; set; }

		public int SMTPAuth { get; set; }

		public string SMTPHostName { get; set; }

		public string SMTPPassword { get; set; }

		public string SMTPPPort { get; set; }

		public string SMTPSSL3 { get; set; }

		public string SMTPUsername { get; set; }

		public string SMTPReqAuth { get; set; }

		public string SMTPSameSetting { get; set; }
	}

	public class Note : HubEntry
	{
		public string PropNote { get; set; }

		public bool StartHidden { get; set; }
	}

	public class Passport : HubEntry
	{
		public string Country { get; set; }

		public string ExpirationDate { get; set; }

		public string FirstName { get; set; }

		public int Gender { get; set; }

		public string LastName { get; set; }

		public string MiddleName { get; set; }

		public string PassportNumber { get; set; }
	}

	public class SafetyDeposit : HubEntry
	{
		public string Address { get; set; }

		public string BoxNumber { get; set; }

		public string Institution { get; set; }

		public string Passcode { get; set; }

		public string Phone { get; set; }
	}

	public class Wifi : HubEntry
	{
		public string AirportID { get; set; }

		public string AttachStoragePassword { get; set; }

		public string IPAddress { get; set; }

		public string NetworkName { get; set; }

		public string StationName { get; set; }

		public string StationPassword { get; set; }

		public string SupportPhone { get; set; }

		public string WirelessNetworkPassword { get; set; }

		public int WirelessSecurity { get; set; }
	}

	public class SoftwareLicense : HubEntry
	{
		public string AssociatedEmail { get; set; }

		public string AutoRenewal { get; set; }

		public string Build { get; set; }

		public string DownloadUrl { get; set; }

		public string Language { get; set; }

		public string LicenseCount { get; set; }

		public string LicensedTo { get; set; }

		public string Licenses { get; set; }

		public string Manufacturer { get; set; }

		public DateTime PurchaseDate { get; set; }

		public DateTime RenewalDate { get; set; }

		public string Software { get; set; }

		public string Subscription { get; set; }

		public string Supplier { get; set; }

		public string Version { get; set; }
	}
}
