/*
 * Connects the application to a hub, reads entries and vaults from it, and turns local connections
 * into hub entries that it uploads. ConnectToHub logs a client in for each connection ID through
 * LoginToLucid, which stores the login result in the shared LoginInfo property. It then opens the
 * hub with that client's bearer token and keeps the client in a static list keyed by connection ID
 * for later calls. ImportEntriesToHub maps each connection type to a hub entry type and passes it
 * to the four-argument ImportEntryToHub, which fills name, credentials, description, vault and
 * tags before the upload. Connections whose upload reports failure are collected and returned to
 * the caller.
 */
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class DaldevelHubManager
    {
        /// <summary>
        /// Created lazily by HubClientImporter on its first read, then shared by every caller of
        /// that property for the rest of the process.
        /// </summary>
        private static IRDMOClient _iRDMOClient;

        /// <summary>
        /// Hub clients already connected, one per connection ID. ConnectToHub removes any item with
        /// the same ID before it adds one, so a second successful connect for an ID replaces the
        /// first instead of duplicating it. New items enter this list only after a successful hub
        /// connect.
        /// </summary>
        private static readonly List<HubCredentialLoginItem> _loggedHubsConnectionID = new List<HubCredentialLoginItem>();

        /// <summary>
        /// Returns the shared client. The first access builds an RDMOWebApiClient around a new
        /// CloudManagerWrapper, and later accesses return that same instance.
        /// </summary>
        public static IRDMOClient HubClientImporter
        {
            get
            {
                return _iRDMOClient ?? (_iRDMOClient = new RDMOWebApiClient(new RDMOManager.CloudManagerWrapper()));
            }
        }

        /// <summary>
        /// Returns true only when the hub accepts the connection. A 403 in the result message
        /// triggers one token refresh and a single recursive retry with isRetrying set, so there
        /// are at most two calls. Any other failure shows an error to the user and returns false.
        /// </summary>
        public static bool ConnectToHub(string host, string masterKey, Guid connectionID, bool isRetrying = false)
        {
            if (!host.ToLowerInvariant().StartsWith("http"))
            {
                host = "https://" + host;
            }

            // Starts from a fresh item and swaps in the stored one when this connection ID has
            // been connected before. A stored client therefore keeps its login state and token
            // between calls.
            var clientItem = new HubCredentialLoginItem();
            if (_loggedHubsConnectionID.Any(x => x.ConnectionID == connectionID))
            {
                clientItem = _loggedHubsConnectionID.First(x => x.ConnectionID == connectionID);
            }

            // IsLogged is false inside this branch, so LoginToLucid always runs a full interactive
            // login here. A failed login returns false before the hub is contacted.
            if (!clientItem.IsLogged)
            {
                if (!LoginToLucid(clientItem.HubClient, clientItem.IsLogged))
                {
                    clientItem.IsLogged = false;
                    return false;
                }
                clientItem.IsLogged = true;
            }

            // The ID is stamped onto the item before connecting, so a fresh item carries the right
            // key when it is stored on success.
            clientItem.ConnectionID = connectionID;

            var result = HubManager.ConnectToHub(host, masterKey, clientItem.HubClient.BearerToken);

            // Only a successful connect stores the item. On failure, a previously stored item
            // stays in the list with whatever IsLogged value it holds by then.
            if (result.Success)
            {
                // Removing and then adding keeps exactly one item per connection ID in the shared
                // list.
                _loggedHubsConnectionID.RemoveAll(x => x.ConnectionID == connectionID);
                _loggedHubsConnectionID.Add(clientItem);
                return true;
            }
            else if (result.Message.Contains("403"))
            {
                // A second 403 in a row marks the item as not logged, so the next ConnectToHub for
                // this ID logs in again if the item is stored. Execution then falls through to the
                // error handling below.
                if (isRetrying)
                {
                    clientItem.IsLogged = false;
                }
                else
                {
                    // Forces a new bearer token on this client, then retries once with isRetrying
                    // true and returns the retry's result as is. For an ID not yet in the list,
                    // the retry builds a new item and logs in again, because the refreshed client
                    // was never stored.
                    clientItem.HubClient.ForceTokenRefresh();
                    return ConnectToHub(host, masterKey, connectionID, true);
                }
            }

            // Forbidden results get a message about the host and master key, and their detailed
            // text goes only to the debug log.
            if (result.Result == SaveResult.Forbidden)
            {
                UIService.ShowErrorMessage(MsgResources.AccessDeniedMakeSureYourHostAndMasterKeyAreValid);
                LogManager.LogDebug(result.DetailedMessage);
                return false;
            }

            // Every other failure, including a second 403 that is not Forbidden, shows the message
            // and the detailed text joined by a newline inside the AnErrorOccuredX template.
            UIService.ShowErrorMessage(string.Format(MsgResources.AnErrorOccuredX, result.Message + "\n" + result.DetailedMessage));
            return false;
        }

        /// <summary>
        /// Reads the entry summaries of one vault. On any non-success result it logs the detail and
        /// returns null, so callers must handle null rather than an empty array.
        /// </summary>
        public static HubEntry[] GetEntries(Guid vaultID)
        {
            var result = HubManager.GetEntrySummaries(vaultID);
            if (result.Result != SaveResult.Success)
            {
                LogManager.LogDebug(string.Format(MsgResources.AnErrorOccuredX, result.DetailedMessage));
                return null;
            }

            return result.Data;
        }

        /// <summary>
        /// Returns null on any non-success result after logging its detail, the same contract as
        /// GetEntries.
        /// </summary>
        public static HubEntry GetEntry(Guid id)
        {
            var result = HubManager.GetEntry(id, true);
            if (result.Result != SaveResult.Success)
            {
                LogManager.LogDebug(string.Format(MsgResources.AnErrorOccuredX, result.DetailedMessage));
                return null;
            }

            return result.Data;
        }

        /// <summary>
        /// Unlike GetEntries and GetEntry, a failed lookup here returns null without logging
        /// anything.
        /// </summary>
        public static HubVault GetVault(Guid id)
        {
            var result = HubManager.GetVault(id);
            if (result.Result != SaveResult.Success)
            {
                return null;
            }

            return result.Data;
        }

        /// <summary>
        /// Uploads each connection as a hub entry in the given vault and returns the connections
        /// whose upload failed; an empty array means everything mapped was accepted.
        /// allConnectionsInListView is used only to resolve credential references by ID. Connection
        /// types without a case here leave entry null, which the four-argument ImportEntryToHub
        /// treats as success, so they are neither uploaded nor reported.
        /// </summary>
        public static Connection[] ImportEntriesToHub(Connection[] connections, Guid vaultID, Connection[] allConnectionsInListView)
        {
            var failedConnection = new List<Connection>();
            // One-based count shown in the progress display. It advances for every connection,
            // including ones skipped later by continue, so three connections read 1, 2 and 3.
            var counter = 0;
            try
            {
                foreach (var connection in connections)
                {
                    counter++;
                    UIService.ShowWaitProgress(MsgResources.Importing, counter);

                    HubEntry entry = null;
                    // Each case builds the hub entry type for one connection type. Cases that
                    // break reach the shared upload at the end of the loop; cases that continue
                    // have either uploaded already or chosen to skip.
                    switch (connection.ConnectionType)
                    {
                        case ConnectionType.RDPConfigured:
                        case ConnectionType.RDPConfigured2012:
                        case ConnectionType.RDPFile:
                            entry = new RDP
                            {
                                AdminMode = connection.Console,
                                AzureInstanceID = connection.RDP.AzureInstanceID,
                                AzureRoleName = connection.RDP.AzureRoleName,
                                HostName = ConnectionTypeManager.GetHost(connection),
                                RDPType = (int)connection.RDP.RDPType,
                                Port = ConnectionTypeManager.GetHostPort(connection),
                                EnableNetworkLevelAuthentication = connection.RDP.NetworkLevelAuthentication
                            };
                            break;
                        case ConnectionType.CommandLine:
                            entry = new CommandLine
                            {
                                EmbeddedWaitTime = connection.Cmd.EmbeddedWaitTime,
                                Host = ConnectionTypeManager.GetHost(connection),
                                ProcessName = connection.Cmd.ProcessName,
                                Run = connection.CommandLine,
                                UseDefaultWorkingDirectory = connection.Cmd.UseDefaultWorkingDirectory,
                                WorkingDirectory = connection.CommandLineWorkingDirectory,
                            };
                            break;
                        case ConnectionType.VNC:
                            entry = new VNC
                            {
                                Host = ConnectionTypeManager.GetHost(connection),
                                Port = ConnectionTypeManager.GetHostPort(connection),
                                UseVNCPwd = string.IsNullOrEmpty(connection.VNC.MsPassword)
                            };
                            break;
                        case ConnectionType.WebBrowser:
                            Website website = new Website
                            {
                                ExtEnabled = true,
                                Url = connection.WebBrowserUrl
                            };

                            // Maps the local browser match rule onto the two hub rules. String and
                            // any unrecognized value become StartingWith, while Host and
                            // LengthMatch both become Host.
                            switch (connection.Web.BrowserExtensionLinkerCompareType)
                            {
                                case BrowserExtensionLinkerCompareType.String:
                                    website.MatchDetectionType = MatchDetectionType.StartingWith;
                                    break;
                                case BrowserExtensionLinkerCompareType.Host:
                                    website.MatchDetectionType = MatchDetectionType.Host;
                                    break;
                                case BrowserExtensionLinkerCompareType.LengthMatch:
                                    website.MatchDetectionType = MatchDetectionType.Host;
                                    break;
                                default:
                                    website.MatchDetectionType = MatchDetectionType.StartingWith;
                                    break;
                            }
                            entry = website;
                            break;
                        case ConnectionType.NativeSSH:

                            // Overwrites the connection's Terminal with settings converted from
                            // its Putty data before AlwaysAskForPassword is read. This change
                            // stays on the caller's Connection object after the import.
                            connection.Terminal = NativeSshManager.FromPuttyConnection(connection.Putty);
                            entry = new SSHShell { AlwaysAskForPassword = connection.Terminal.AlwaysAskForPassword, Host = ConnectionTypeManager.GetHost(connection), HostPort = ConnectionTypeManager.GetHostPort(connection) };
                            break;
                        case ConnectionType.CredentialReference:
                            // Only credential references resolved through the hub are imported, as
                            // an empty Credential entry that ImportEntryToHub fills later. Other
                            // credential types are skipped without being counted as failures.
                            if (connection.Credentials.CredentialType != CredentialResolverConnectionType.Hub)
                            {
                                continue;
                            }

                            entry = new Credential();
                            break;
                        case ConnectionType.Host:
                            entry = new Host { Hostname = ConnectionTypeManager.GetHost(connection) };
                            break;
                        case ConnectionType.DataEntry:
                            // Each type info gets its own pass through the switch below. Apart
                            // from Alarm, each pass ends with its own upload at the bottom of this
                            // loop, so one connection can yield several hub entries and can be
                            // added to the failed list more than once.
                            foreach (var dataEntryConnectionTypeInfo in connection.DataEntry.ConnectionTypeInfos)
                            {
                                switch (dataEntryConnectionTypeInfo.DataEntryConnectionType)
                                {
                                    case DataEntryConnectionType.Alarm:
                                        // Each alarm value becomes a separate entry uploaded
                                        // directly through the one-argument ImportEntryToHub.
                                        // Alarms get their name, description, vault and tags set
                                        // here, but not the credential copy done by the
                                        // four-argument overload. A null result from the
                                        // descriptor uploads nothing.
                                        var alarmValues = DataEntryAlarmConnectionTypeDescriptor.GetDataEntryAlarmValues(dataEntryConnectionTypeInfo);
                                        if (alarmValues != null)
                                        {
                                            for (int i = 0; i < alarmValues.Length; i++)
                                            {
                                                entry = new Alarm
                                                {
                                                    AlarmCode = alarmValues[i].AlarmCode,
                                                    EmpCode = alarmValues[i].EmployeeCode,
                                                    EmpName = alarmValues[i].Employee
                                                };

                                                // The first alarm keeps the connection name and
                                                // later ones get a one-based suffix. For a
                                                // connection named Door with three alarms, the
                                                // entries are Door, Door (2) and Door (3).
                                                if (i == 0)
                                                {
                                                    entry.Name = connection.Name;
                                                }
                                                else
                                                {
                                                    entry.Name = connection.Name + " (" + (i + 1) + ")";
                                                }

                                                entry.Description = connection.Description;
                                                entry.VaultID = vaultID;
                                                // Same keyword-to-tag conversion as the
                                                // four-argument ImportEntryToHub: only the Value
                                                // string of each keyword is sent.
                                                var keywords = KeywordsManager.GetKeywords(connection.MetaInformation.Keywords, connection.ToSingleArray()).ToArray();
                                                var keywordsList = new List<string>();

                                                foreach (var keyword in keywords)
                                                {
                                                    keywordsList.Add(keyword.Value);
                                                }
                                                entry.Tags = keywordsList.ToArray();

                                                if (!ImportEntryToHub(entry))
                                                {
                                                    failedConnection.Add(connection);
                                                }
                                                // Cleared after each alarm, so no already uploaded
                                                // alarm is left in entry once the alarm loop ends.
                                                entry = null;
                                            }
                                        }
                                        // Skips the per-info upload below, because every alarm was
                                        // already uploaded inside the loop.
                                        continue;
                                    case DataEntryConnectionType.Banking:
                                        entry = new BankingInformation
                                        {
                                            AccountOwner = connection.DataEntry.BankAccountOwner,
                                            AccountType = connection.DataEntry.BankAccountType,
                                            Address = connection.DataEntry.BankAccountAddress,
                                            BankBranch = connection.DataEntry.BankBranch,
                                            BankName = connection.DataEntry.BankName,
                                            Contact = connection.DataEntry.BankContact,
                                            PIN = connection.DataEntry.BankPin,
                                            Phone = connection.DataEntry.BankPhone,
                                            RoutingNumber = connection.DataEntry.BankRoutingNumber,
                                            SWIFT = connection.DataEntry.BankSWIFT
                                        };
                                        break;
                                    case DataEntryConnectionType.CreditCard:
                                        CreditCard credicard = new CreditCard
                                        {
                                            CardNumber = connection.DataEntry.CreditCardNumber,
                                            CardOwner = connection.DataEntry.CreditCardOwner,
                                            CardType = connection.DataEntry.CreditCardType,
                                            CustomerPhone = connection.DataEntry.CreditCardCustomerServicePhone,
                                            InternationalPhone = connection.DataEntry.CreditCardInternationalServicePhone,
                                            IssuingBank = connection.DataEntry.CreditCardIssuingBank,
                                            PIN = connection.DataEntry.CreditCardPin,
                                            Password = connection.DataEntry.CreditCardPassword,
                                            SecureCode = connection.DataEntry.CreditCardSecureCode,
                                        };

                                        // Card dates are copied only when present, and .Date drops
                                        // the time of day so only the calendar date reaches the
                                        // hub.
                                        if (connection.DataEntry.CreditCardValidFromDate != null)
                                        {
                                            credicard.ValidFrom = connection.DataEntry.CreditCardValidFromDate.Value.Date;
                                        }

                                        if (connection.DataEntry.CreditCardExpirationDate != null)
                                        {
                                            credicard.ValidUntil = connection.DataEntry.CreditCardExpirationDate.Value.Date;
                                        }

                                        credicard.ValidationCode = connection.DataEntry.CreditCardSecurity;
                                        credicard.VerifiedBy = connection.DataEntry.CreditCardVerifiedBy;

                                        entry = credicard;
                                        break;
                                    case DataEntryConnectionType.Wallet:
                                        // Only the driver license, social security number and
                                        // membership wallet types set an entry here.
                                        switch (connection.DataEntry.WalletType)
                                        {
                                            case DataEntryWalletType.DriverLicense:
                                                entry = new DriverLicense { LicenseNumber = connection.DataEntry.WalletDriverLicense};
                                                break;
                                            case DataEntryWalletType.SocialSecurityNumber:
                                                entry = new SIN { PropSIN = connection.DataEntry.WalletSocialSecurityNumber };
                                                break;
                                            case DataEntryWalletType.MembershipCard:
                                                entry = new Membership { PropMembership = connection.DataEntry.WalletMembership };
                                                break;
                                        }
                                        break;
                                    case DataEntryConnectionType.Email:
                                        entry = new EmailAccount
                                        {
                                            AccountName = connection.DataEntry.EmailYourName,
                                            EmailAddress = connection.DataEntry.Email,
                                            SMIME = connection.DataEntry.EmailSMIME,
                                            POP3Auth = (int)connection.DataEntry.EmailPOP3Authentication,
                                            POP3HostName = connection.DataEntry.EmailPOP3HostName,
                                            POP3Password = connection.DataEntry.EmailPOP3Password,
                                            POP3Port = connection.DataEntry.EmailPOP3Port,
                                            POP3SSL3 = connection.DataEntry.EmailPOP3SSL,
                                            POP3Username = connection.DataEntry.EmailPOP3UserName,
                                            IMAPAuth = (int)connection.DataEntry.EmailIMAPAuthentication,
                                            IMAPHostName = connection.DataEntry.EmailIMAPHostName,
                                            IMAPPassword = connection.DataEntry.EmailIMAPPassword,
                                            IMAPPort = connection.DataEntry.EmailIMAPPort,
                                            IMAPSSL3 = connection.DataEntry.EmailIMAPSSL,
                                            IMAPUsername = connection.DataEntry.EmailIMAPUserName,
                                            SMTPAuth = (int)connection.DataEntry.EmailSMTPAuthentication,
                                            SMTPHostName = connection.DataEntry.EmailSMTPHostName,
                                            SMTPPassword = connection.DataEntry.EmailSMTPPassword,
                                            SMTPPPort = connection.DataEntry.EmailSMTPPort,
                                            SMTPSSL3 = connection.DataEntry.EmailSMTPSSL,
                                            SMTPUsername = connection.DataEntry.EmailSMTPUserName,
                                            SMTPReqAuth = connection.DataEntry.EmailSMTPRequiresAuthentication,
                                            SMTPSameSetting = connection.DataEntry.EmailSMTPUseSamesAsIncoming
                                        };
                                        break;
                                    case DataEntryConnectionType.SecureNote:
                                        entry = new Note { PropNote = connection.DataEntry.SecureNoteRtf, StartHidden = connection.DataEntry.SecureNoteIsProtected };
                                        break;
                                    case DataEntryConnectionType.Passport:
                                        entry = new Passport
                                        {
                                            Country = connection.DataEntry.PassportCountryCode,
                                            ExpirationDate = connection.DataEntry.PassportExpiration,
                                            FirstName = connection.DataEntry.PassportFirstName,
                                            Gender = (int)connection.DataEntry.PassportGender,
                                            LastName = connection.DataEntry.PassportLastName,
                                            MiddleName = connection.DataEntry.PassportMiddleName,
                                            PassportNumber = connection.DataEntry.PassportNumber
                                        };
                                        break;
                                    case DataEntryConnectionType.SafeDeposit:
                                        entry = new SafetyDeposit
                                        {
                                            Address = connection.DataEntry.SafeDepositAddress,
                                            BoxNumber = connection.DataEntry.SafeDepositBoxNumber,
                                            Institution = connection.DataEntry.SafeDepositInstitution,
                                            Passcode = connection.DataEntry.SafeDepositPasscode,
                                            Phone = connection.DataEntry.SafeDepositCustomerServiceNumber
                                        };
                                        break;
                                    case DataEntryConnectionType.WebPassword:
                                        
                                        Website webPasswordWebsite = new Website
                                        {
                                            ExtEnabled = true
                                        };

                                        // Same match-rule mapping as the WebBrowser case above:
                                        // Host and LengthMatch become Host, and everything else
                                        // becomes StartingWith.
                                        switch (connection.DataEntry.BrowserExtensionLinkerCompareTypeWeb)
                                        {
                                            case BrowserExtensionLinkerCompareType.String:
                                                webPasswordWebsite.MatchDetectionType = MatchDetectionType.StartingWith;
                                                break;
                                            case BrowserExtensionLinkerCompareType.Host:
                                                webPasswordWebsite.MatchDetectionType = MatchDetectionType.Host;
                                                break;
                                            case BrowserExtensionLinkerCompareType.LengthMatch:
                                                webPasswordWebsite.MatchDetectionType = MatchDetectionType.Host;
                                                break;
                                            default:
                                                webPasswordWebsite.MatchDetectionType = MatchDetectionType.StartingWith;
                                                break;
                                        }

                                        webPasswordWebsite.Url = connection.DataEntry.Url;

                                        entry = webPasswordWebsite;
                                        break;
                                    case DataEntryConnectionType.Wifi:
                                        entry = new Wifi
                                        {
                                            AirportID = connection.DataEntry.WifiAirPortId,
                                            AttachStoragePassword = connection.DataEntry.WifiAttachedStoragePassword,
                                            IPAddress = connection.DataEntry.WifiServerIpAddress,
                                            NetworkName = connection.DataEntry.WifiNetworkName,
                                            StationName = connection.DataEntry.WifiBaseStationName,
                                            StationPassword = connection.DataEntry.WifiBaseStationPassword,
                                            SupportPhone = connection.DataEntry.WifiSupportPhoneNumber,
                                            WirelessNetworkPassword = connection.DataEntry.WifiWirelessNetworkPassword,
                                            WirelessSecurity = (int)connection.DataEntry.WifiWirelessSecurity
                                        };
                                        break;
                                    case DataEntryConnectionType.Software:
                                        SoftwareLicense softwareLicense = new SoftwareLicense
                                        {
                                            AssociatedEmail = connection.DataEntry.SoftwareEmail,
                                            AutoRenewal = connection.DataEntry.SoftwareIsAutomaticRenewal,
                                            Build = connection.DataEntry.SoftwareBuild,
                                            DownloadUrl = connection.DataEntry.DownloadUrl,
                                            Language = connection.DataEntry.SoftwareLanguage,
                                            LicenseCount = connection.DataEntry.SoftwareLicenseCount,
                                            LicensedTo = connection.DataEntry.SoftwareUserName,
                                            Licenses = connection.DataEntry.SoftwareSerials,
                                            Manufacturer = connection.DataEntry.SoftwareManufacturer,
                                            
                                        };

                                        // Purchase and expiration dates are optional on the
                                        // source. SoftwareExpiration feeds the hub's RenewalDate
                                        // field and is set only when it has a value.
                                        if (connection.DataEntry.SoftwarePurchase != null)
                                        {
                                            softwareLicense.PurchaseDate = connection.DataEntry.SoftwarePurchase.Value;
                                        }

                                        if (connection.DataEntry.SoftwareExpiration != null)
                                        {
                                            softwareLicense.RenewalDate = connection.DataEntry.SoftwareExpiration.Value;
                                        }

                                        softwareLicense.Software = connection.DataEntry.Software;
                                        softwareLicense.Subscription = connection.DataEntry.SoftwareIsSubscription;
                                        softwareLicense.Supplier = connection.DataEntry.SoftwareSupplier;
                                        softwareLicense.Version = connection.DataEntry.SoftwareVersion;

                                        entry = softwareLicense;
                                        break;
                                }

                                // Uploads the entry built for this type info. A failure adds the
                                // whole connection to the failed list.
                                if (!ImportEntryToHub(connection, entry, vaultID, allConnectionsInListView))
                                {
                                    failedConnection.Add(connection);
                                }
                            }
                            // Skips the upload after the outer switch, since every type info of
                            // this data entry was handled inside the loop.
                            continue;
                        case ConnectionType.Wayk:
                            entry = new Wayk
                            {
                                PrefAuthType = (int)connection.Wayk.PreferredAuthType,
                                Target = ConnectionTypeManager.GetHost(connection)
                            };
                            break;
                        case ConnectionType.SSHShell:
                            entry = new SSHShell
                            {
                                AlwaysAskForPassword = connection.Terminal.AlwaysAskForPassword,
                                Host = ConnectionTypeManager.GetHost(connection),
                                HostPort = ConnectionTypeManager.GetHostPort(connection),
                                ProxyMode = (int)connection.Terminal.ProxyMode,
                                ProxyCommand = connection.Terminal.ProxyTelnetCommand,
                                ProxyDnsLookup = (int)connection.Terminal.ProxyDnsLookupType,
                                ProxyExcludedHosts = connection.Terminal.ProxyExcludedHosts,
                                ProxyHost = connection.Terminal.ProxyHost,
                                ProxyHostPort = connection.Terminal.ProxyHostPort,
                                ProxyIncludeLocaleHostConnection = connection.Terminal.ProxyLocalHostConnections,
                                ProxyPassword = connection.Terminal.ProxyPassword,
                                ProxyType = (int)connection.Terminal.ProxyType,
                                ProxyUsername = connection.Terminal.ProxyUsername
                            };
                            break;
                        case ConnectionType.Telnet:
                            entry = new Telnet
                            {
                                Host = ConnectionTypeManager.GetHost(connection),
                                HostPort = ConnectionTypeManager.GetHostPort(connection),
                                AlwaysAskForPassword = connection.Terminal.AlwaysAskForPassword,
                                ProxyCommand = connection.Terminal.ProxyTelnetCommand,
                                ProxyDnsLookup = (int)connection.Terminal.ProxyDnsLookupType,
                                ProxyExcludedHosts = connection.Terminal.ProxyExcludedHosts,
                                ProxyHost = connection.Terminal.ProxyHost,
                                ProxyPort = connection.Terminal.ProxyHostPort,
                                ProxyIncludeLocaleHostConnection = connection.Terminal.ProxyLocalHostConnections,
                                ProxyPassword = connection.Terminal.ProxyPassword,
                                ProxyType = (int)connection.Terminal.ProxyType,
                                ProxyUsername = connection.Terminal.ProxyUsername
                            };
                            break;
                        case ConnectionType.SSHTunnel:
                            // The hub tunnel entry holds one forward, so only the first configured
                            // port forward is copied. PortForward is null when the list is empty.
                            var portForwards = !connection.Terminal.PortForwards.Any() ? null :
                                new PropPortForward {
                                    Destination = connection.Terminal.PortForwards[0].Destination,
                                    DestinationPort = connection.Terminal.PortForwards[0].DestinationPort,
                                    Mode = (int)connection.Terminal.PortForwards[0].Mode,
                                    Source = connection.Terminal.PortForwards[0].Source,
                                    SourcePort = connection.Terminal.PortForwards[0].SourcePort
                                };
                            entry = new SSHTunnel
                            {
                                Host = ConnectionTypeManager.GetHost(connection),
                                HostPort = ConnectionTypeManager.GetHostPort(connection),
                                PortForward = portForwards,
                                AlwaysAskForPassword = connection.Terminal.AlwaysAskForPassword
                            };
                            break;
                        case ConnectionType.SSHPortForward:
                            var sshPortForward = new SSHPortForward();
                            // Unlike SSHTunnel, every configured forward is copied, in source
                            // order.
                            foreach (var portForward in connection.Terminal.PortForwards)
                            {
                                var prop = new PropPortForward
                                {
                                    Destination = portForward.Destination,
                                    DestinationPort = portForward.DestinationPort,
                                    Mode = (int)portForward.Mode,
                                    Source = portForward.Source,
                                    SourcePort = portForward.SourcePort
                                };
                                sshPortForward.PortForwards.Add(prop);
                            }
                            sshPortForward.Host = ConnectionTypeManager.GetHost(connection);
                            sshPortForward.HostPort = ConnectionTypeManager.GetHostPort(connection);
                            sshPortForward.AlwaysAskForPassword = connection.Terminal.AlwaysAskForPassword;
                            entry = sshPortForward;
                            break;
                    }

                    // Shared upload for every case that breaks. A null entry returns true here and
                    // so does not count as failed.
                    if (!ImportEntryToHub(connection, entry, vaultID, allConnectionsInListView))
                    {
                        failedConnection.Add(connection);
                    }
                }
            }
            finally
            {
                // Runs even when a mapping or upload throws, so the progress display is always
                // hidden. The exception still reaches the caller, and the partial failed list is
                // not returned.
                UIService.HideWaitProgress();
            }

            // Order follows the input, and repeats are possible for data entries with several type
            // infos.
            return failedConnection.ToArray();
        }

        /// <summary>
        /// Returns true when the client ends up usable. With isLogged true it skips the login call
        /// and returns true at once, because LoginInfo was just reset to null. Otherwise it runs an
        /// interactive Login, stores the outcome in the shared LoginInfo property and accepts
        /// Success or IncompleteMfa.
        /// </summary>
        public static bool LoginToLucid(IRDMOClient hubClient, bool isLogged)
        {
            // Reset first so LoginInfo never holds a result from an earlier call; the isLogged
            // check below relies on it being null.
            LoginInfo = null;
            // Cleared before any login attempt, so a value set by an earlier attempt does not
            // carry into this one.
            hubClient.UserCanceled = false;
            if (!isLogged)
            {
                LoginInfo = hubClient.Login(null, true, UIResources.lblApplication, false);
            }

            if (isLogged && LoginInfo == null)
            {
                return true;
            }

            // Receives LoginInfo before the result is checked, so messages from failed logins are
            // processed as well.
            RDMOManager.ProcessMessages(LoginInfo);
            // IncompleteMfa counts as success here, so the header is persisted and true is
            // returned even before multi-factor authentication finishes. The null-conditional
            // sends a null login result down the failure path.
            if (LoginInfo?.Result == RDMOLoginResult.Success || LoginInfo?.Result == RDMOLoginResult.IncompleteMfa)
            {
                hubClient.PersistHeader(LoginInfo);
                return true;
            }

            // Any other result value, or a null result, shows one generic connection error and
            // returns false.
            UIService.ShowErrorMessage(MsgResources.FailedToConnectToDaldevelCloud);
            return false;
        }

        /// <summary>
        /// Fills the shared fields of a built entry from its source connection and hands it to the
        /// one-argument ImportEntryToHub, whose result is returned. A null entry means the
        /// connection type had nothing to import, and it counts as success.
        /// </summary>
        static bool ImportEntryToHub(Connection connection, HubEntry entry, Guid vaultID, Connection[] allConnectionsInListView)
        {
            if (entry != null)
            {
                entry.Name = connection.Name;

                // When the connection points at another connection for its credentials, that
                // target is looked up in allConnectionsInListView by comparing lowercased ID
                // strings, so IDs that differ only in letter case still match. With no match,
                // credentials are read from the connection itself.
                var connectionHost = allConnectionsInListView.FirstOrDefault(x => x.ID.ToString().ToLower() == connection.CredentialConnectionID.ToLower());
                if (connectionHost != null)
                {
                    entry.Credential.Password = ConnectionTypeManager.GetHostPassword(connectionHost, false);
                    entry.Credential.Username = ConnectionTypeManager.GetHostUserName(connectionHost, false);
                    entry.Credential.Domain = ConnectionTypeManager.GetHostDomain(connectionHost, false);
                }
                else
                {
                    entry.Credential.Password = ConnectionTypeManager.GetHostPassword(connection, false);
                    entry.Credential.Username = ConnectionTypeManager.GetHostUserName(connection, false);
                    entry.Credential.Domain = ConnectionTypeManager.GetHostDomain(connection, false);
                }

                entry.Description = connection.Description;
                entry.VaultID = vaultID;
                // Tags are the Value strings of the connection's resolved keywords, in the order
                // GetKeywords returns them.
                var keywords = KeywordsManager.GetKeywords(connection.MetaInformation.Keywords, connection.ToSingleArray()).ToArray();
                var keywordsList = new List<string>();

                foreach (var keyword in keywords)
                {
                    keywordsList.Add(keyword.Value);
                }
                entry.Tags = keywordsList.ToArray();
                return ImportEntryToHub(entry);
            }
            return true;
        }
        /// <summary>
        /// Result of the latest LoginToLucid call. It is null after a call with isLogged true, and
        /// it is written only inside this class.
        /// </summary>
        public static RDMOLoginEntity LoginInfo { get; private set; }
        public static bool IsLoggedToImporter { get; set; }
    }
}
