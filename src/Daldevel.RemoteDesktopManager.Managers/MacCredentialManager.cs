/*
 * Stores, looks up and removes user name and password pairs in the macOS keychain, keyed by a
 * target name. Lookups first try a generic-password record whose label is the target, then an
 * internet-password record whose server is the target. Write removes any internet-password match,
 * then updates or adds a generic-password record, so saved credentials end up in generic form.
 * Listing entries and existence checks go through KeychainHelper rather than these queries.
 */
using Daldevel.NativeHelper;
using static Daldevel.RemoteDesktopManager.Kernel;
using Foundation;
using ObjCRuntime;
using Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class MacCredentialManager
    {
        private class CredentialEntry : ICredentialEntry
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Key under which each attribute dictionary from KeychainHelper.AllPasswordsAttributes
        /// holds the item's label; GetAvailableEntries reads entry names from it.
        /// </summary>
        private static readonly NSString NsStringKeyChainAttributesLabel = new NSString("labl");

        /// <summary>
        /// Removes only the first record the generic-then-internet lookup finds, so at most one
        /// record goes per call; nothing happens when no record matches.
        /// </summary>
        public static void Delete(string targetName)
        {
            var item = GetSecRecord(targetName, out var _);
            if (item != null)
            {
                SecKeyChain.Remove(item);
            }
        }

        /// <summary>
        /// Dictionaries without a label string are skipped, and a null result from KeychainHelper
        /// yields an empty array; names are sorted with culture-sensitive string.Compare.
        /// </summary>
        public static ICredentialEntry[] GetAvailableEntries()
        {
            var keychainPasswordArray = KeychainHelper.AllPasswordsAttributes;
            var credentialEntries = new List<CredentialEntry>();

            if (keychainPasswordArray!= null)
            {
                foreach (var dictionary in NSArray.ArrayFromHandle<NSDictionary>(keychainPasswordArray.Handle))
                {
                    var nsLabel = dictionary.ValueForKey(NsStringKeyChainAttributesLabel) as NSString;
                    if (nsLabel != null)
                    {
                        credentialEntries.Add(new CredentialEntry { Name = nsLabel.ToString() });
                    }
                }
            }

            credentialEntries.Sort((x, y) => string.Compare(x.Name, y.Name));
            return credentialEntries.ToArray();
        }

        /// <summary>
        /// Any status other than Success, including a missing item, becomes null, so callers cannot
        /// tell "not found" from a keychain error.
        /// </summary>
        private static SecRecord GetSecRecord(SecRecord secRecord)
        {
            var foundItem = SecKeyChain.QueryAsRecord(secRecord, out var code);
            if (code == SecStatusCode.Success)
            {
                return foundItem;
            }

            return null;
        }

        /// <summary>
        /// The out parameter ends up holding the last query tried: the generic query on a hit,
        /// otherwise the internet query, whether or not that one matched.
        /// </summary>
        private static SecRecord GetSecRecord(string target, out SecRecord secRecord)
        {
            secRecord = GetGenericKeychainItemQuery(target);
            var result = GetSecRecord(secRecord);

            if (result != null)
            {
                return result;
            }

            secRecord = GetInternetKeychainItemQuery(target);
            return GetSecRecord(secRecord);
        }

        /// <summary>
        /// Returns true whenever a record is found, even when the password comes back null because
        /// the record has no data or UTF-8 decoding threw (the error is logged, not rethrown); only
        /// a missing record gives false with empty strings.
        /// </summary>
        public static bool Read(string target, out string user, out string password)
        {
            // Try with Generic ItemClass
            var item = GetSecRecord(target, out var _);
            if (item == null)
            {
                user = string.Empty;
                password = string.Empty;
                return false;
            }

            user = item.Account;
            if (item.ValueData != null)
            {
                try
                {
                    password = NSString.FromData(item.ValueData, NSStringEncoding.UTF8).ToString();
                } catch (Exception e)
                {
                    password = null;
                    LogService.LogSilentError(e);
                }
            }
            else
            {
                password = null;
            }

            return true;
        }

        public static bool TargetNameExists(string targetName)
        {
            return KeychainHelper.ContainsPassword(targetName);
        }

        /// <summary>
        /// Returns true on every path; the status codes from Add and Update are discarded. A null
        /// user is stored as an empty account.
        /// </summary>
        public static bool Write(string target, string user, string password, string comment)
        {
            // First, try to remove existing credentials.
            var deleteQuery = GetInternetKeychainItemQuery(target);
            var item = GetSecRecord(deleteQuery);
            if (item != null)
            {
                SecKeyChain.Remove(item);
            }

            // The label-only generic query is kept because Update below uses it as its match
            // query.
            deleteQuery = GetGenericKeychainItemQuery(target);
            item = GetSecRecord(deleteQuery);
            if (item == null)
            {
                // No Existing credentials.
                item = new SecRecord(SecKind.GenericPassword)
                {
                    ApplicationLabel = ApplicationManager.Descriptor.ApplicationNameNoSpace,
                    Label = target,
                    Service = target,
                    Account = user ?? string.Empty,
                    Comment = comment,
                    ValueData = NSData.FromString(password),
                };
                var _ = SecKeyChain.Add(item);
                return true;
            }

            // Credentials already exists, replace it.
            item.ValueData = NSData.FromString(password);
            item.Account = user ?? string.Empty;
            var _2 = SecKeyChain.Update(deleteQuery, item);
            return true;
        }

        /// <summary>
        /// Matches on label alone, so any generic password with this label matches, whatever its
        /// service or account.
        /// </summary>
        private static SecRecord GetGenericKeychainItemQuery(string target)
        {
            return new SecRecord(SecKind.GenericPassword)
            {
                Label = target
            };
        }

        /// <summary>
        /// Requires the application label and an empty account as well as the server, so internet
        /// passwords saved under another account or application label are not found.
        /// </summary>
        private static SecRecord GetInternetKeychainItemQuery(string target)
        {
            return new SecRecord(SecKind.InternetPassword)
            {
                ApplicationLabel = ApplicationManager.Descriptor.ApplicationNameNoSpace,
                Server = target,
                Account = string.Empty,
            };
        }
    }
}
