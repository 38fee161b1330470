/*
 * Keeps the program's catalogue of add-ons. Load installs the service provider that add-ons call
 * back into, then registers the built-in add-ons. Each Register overload first records a
 * descriptor, rejecting a repeat of the same ID and type, and then hands the add-on to the manager
 * for its kind. A separate list of known add-ons is read once from an embedded XML manifest and
 * filtered by application tag. That list backs name lookups and decides which missing add-on IDs
 * found on connections get reported. All of this state is static and is filled lazily or during
 * registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.Hub.Interoperability;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AddOnManager
    {
        /// <summary>
        /// Immutable record of one registered add-on, created only by AddAddOnDescriptor and
        /// exposed through AddOnDescriptors.
        /// </summary>
        public class AddOnDescriptor
        {
            public AddOnDescriptor(string fileName, string name, string version, Core.Graphics.IImage image, Guid addOnID, AddOnType addOnType)
            {
                this.FileName = fileName;
                this.Name = name;
                this.Version = version;
                this.Image = image;
                this.AddOnID = addOnID;
                this.AddOnType = addOnType;
            }

            public Guid AddOnID { get; private set; }
            public AddOnType AddOnType { get; private set; }
            public string FileName { get; private set; }
            public Core.Graphics.IImage Image { get; private set; }
            public string Name { get; private set; }
            public string Version { get; private set; }

            /// <summary>
            /// Gives "Name (file.dll)" for an add-on loaded from a file; integrated add-ons have a
            /// null FileName, so Path.GetFileName yields null and the text becomes "Name ()".
            /// </summary>
            public override string ToString()
            {
                return this.Name + " (" + Path.GetFileName(this.FileName) + ")";
            }
        }

        /// <summary>
        /// Implementation handed to AddOnServices.Init in Load; its Encrypt and Decrypt derive the
        /// key the same way as the static methods below, so values from either side interoperate.
        /// </summary>
        public class AddonServiceProvider : IAddOnServices
        {
            public AddonServiceProvider()
            {
            }

            /// <summary>
            /// The key is the fixed prefix concatenated with the add-on ID, so a value only
            /// decrypts with the same ID it was encrypted with.
            /// </summary>
            public string Decrypt(string encryptedValue, string addOnID)
            {
                return EncryptionManager.DecryptBasic(encryptedValue, AddOnIDKey + addOnID);
            }

            public string Encrypt(string value, string addOnID)
            {
                return EncryptionManager.EncryptBasic(value, AddOnIDKey + addOnID);
            }

            public void SetClipboardText(string text)
            {
                ClipboardManager.SetText(text);
            }

            public void ShowMessage(string message)
            {
                UIService.ShowMessage(message);
            }
        }

        /// <summary>
        /// Cached result of the manifest load; once set it is never reset, so the manifest is read
        /// at most once per process unless the first reads race.
        /// </summary>
        private static AddOnInfo[] _addOnInfos;
        public static AddOnInfo[] AddOnInfos
        {
            get
            {
                if (_addOnInfos == null)
                {
                    _addOnInfos = GetAddOnsInfosFromAssembly();
                }
                return _addOnInfos;
            }
        }

        public static AddOnDescriptor[] AddOnDescriptors
        {
            // ToArray hands out a new array, so callers cannot add to or remove from the
            // registration list.
            get { return _addOnDescriptors.ToArray(); }
        }

        private static RemoteDesktopManagerProxy _proxy;
        public static IRemoteDesktopManagerProxy Proxy
        {
            get
            {
                if (_proxy == null)
                    _proxy = new RemoteDesktopManagerProxy();
                return _proxy;
            }
        }

        /// <summary>
        /// Resolves a display name in two steps: first a connection type descriptor whose SubType
        /// equals the ID, then the manifest entry whose GUID matches. For example "abc" matches no
        /// SubType, new Guid throws FormatException, and "abc" comes back unchanged; a well-formed
        /// GUID with no manifest entry returns null instead.
        /// </summary>
        public static string AddOnName(string addOnID)
        {
            if (string.IsNullOrEmpty(addOnID))
                return addOnID;

            string s = ConnectionTypeManager.Descriptors.Where(f => f.SubType == addOnID).Select(o => o.Name).FirstOrDefault();

            if (!string.IsNullOrEmpty(s))
                return s;

            try
            {
                return AddOnName(new Guid(addOnID));
            }
            catch
            {
                return addOnID;
            }
        }

        public static string AddOnName(Guid addOnID)
        {
            return AddOnInfos.Where(f => f.AddOnID == addOnID).Select(o => o.Name).FirstOrDefault();
        }

        public static string Decrypt(string encryptedValue, string addOnID)
        {
            return EncryptionManager.DecryptBasic(encryptedValue, AddOnIDKey + addOnID);
        }

        public static string Encrypt(string value, string addOnID)
        {
            return EncryptionManager.EncryptBasic(value, AddOnIDKey + addOnID);
        }

        public static AddOnInfo GetAddOnInfo(Guid addOnID)
        {
            return AddOnInfos.FirstOrDefault(i => i.AddOnID == addOnID);
        }

        /// <summary>
        /// Looks up by LanguageID; the first match wins if several manifest entries share one.
        /// </summary>
        public static AddOnInfo GetAddOnInfo(string languageID)
        {
            return AddOnInfos.FirstOrDefault(i => i.LanguageID == languageID);
        }

        /// <summary>
        /// Returns null for a null connection. When no connection type matches, the connection's
        /// subtype is reported as the missing ID only if it parses as a GUID, otherwise an empty
        /// array. In all other cases the type descriptor decides.
        /// </summary>
        public static string[] GetMissingAddOnID(Connection connection)
        {
            if (connection is null)
                return null;

            ConnectionTypeDescriptor typeDescriptor = ConnectionTypeManager.Find(connection);
            if (typeDescriptor is null)
            {
                if (StringUtils.IsGuid(connection.ConnectionSubType))
                {
                    return new[] { connection.ConnectionSubType };
                }
                else
                {
                    return ArrayUtils.Empty;
                }
            }
            return typeDescriptor.GetMissingAddOnID(connection);
        }

        /// <summary>
        /// Gathers missing add-on IDs across all connections, keeping the first-seen spelling and
        /// order. IDs are compared case-insensitively, so "ab12…" and "AB12…" count once. An ID is
        /// kept only if it parses as a GUID and has an entry in the manifest, so unknown add-ons
        /// are dropped.
        /// </summary>
        public static string[] GetMissingAddOns(IEnumerable<Connection> connectionList)
        {
            if (connectionList == null)
                return ArrayUtils.Empty;

            List<string> guidList = new List<string>();

            foreach (Connection c in connectionList)
            {
                string[] addOnIDs = GetMissingAddOnID(c);
                if (addOnIDs != null)
                {
                    foreach (string id in addOnIDs)
                    {
                        if (!string.IsNullOrEmpty(id))
                        {
                            // The duplicate test runs before parsing, so an unparsable ID is
                            // parsed and logged again each time it appears.
                            if (!guidList.Exists(i => i.ToUpper() == id.ToUpper()))
                            {
                                Guid guid;
                                try
                                {
                                    guid = new Guid(id);
                                }
                                catch (FormatException exception)
                                {
                                    LogManager.LogDebug(exception, false);
                                    continue;
                                }

                                if (GetAddOnInfo(guid) != null)
                                {
                                    guidList.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            return guidList.ToArray();
        }

        /// <summary>
        /// Only Addon-type connections can be missing an add-on; one counts as missing when
        /// ConnectionTypeManager finds no descriptor for it.
        /// </summary>
        public static bool IsMissingAddOn(Connection connection)
        {
            if (connection is null)
                return false;

            if (connection.ConnectionType == ConnectionType.Addon)
            {
                ConnectionTypeDescriptor typeDescriptor = ConnectionTypeManager.Find(connection);
                return typeDescriptor is null;
            }

            return false;
        }

        /// <summary>
        /// Tags are a comma-separated list matched case-insensitively and trimmed against the
        /// running application's tag. For example, "A, b" matches the tag "B", and a null or empty
        /// list means every application.
        /// </summary>
        public static bool IsSupportedApplication(string tags)
        {
            if (string.IsNullOrEmpty(tags))
                return true;

            string[] split = tags.Split(',');//No constant here must be splited with a comma
            if (ArrayUtils.IsNullOrEmpty(split))
                return true;

            return split.Any(f => f.Trim().ToUpper() == ApplicationManager.Descriptor.ApplicationTag.ToUpper());
        }

        /// <summary>
        /// Initialises AddOnServices before any built-in add-on is registered. Because duplicates
        /// of the same ID and type are rejected, whichever registration comes first keeps the slot.
        /// </summary>
        public static void Load()
        {
            AddOnServices.Init(new AddonServiceProvider());

            RegisterIntegrated(new TextAddOn());
            RegisterIntegrated(new WindowsExplorerAddOn());
            RegisterIntegrated(new TheGreenBowVPNAddOn());
            RegisterIntegrated(new ImportOfficeAddOn());
            RegisterIntegrated(new OfficeAddOn());
            RegisterIntegrated(new PDFAddOn());
            RegisterIntegrated(new VisioAddOn());
            RegisterIntegrated(new AzureStorageExplorerAddOn());
            RegisterIntegrated(new VMwareVmrcAddOn());
            RegisterIntegrated(new SecureCRTAddOn());
            RegisterIntegrated(new CiscoAnyConnectVPNAddOn());
            RegisterIntegrated(new OpenVPNAddOn());
            RegisterIntegrated(new NoMachineAddOn());
        }

        /// <summary>
        /// The descriptor is recorded before the support check, so a session add-on that supports
        /// neither embedded nor external mode still appears in AddOnDescriptors but is not given to
        /// ConnectionTypeManager.
        /// </summary>
        public static void Register(string addOnFileName, ISessionAddOn sessionAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(sessionAddOn, addOnFileName, AddOnType.Session))
                return;

            if (!sessionAddOn.SupportEmbedded && !sessionAddOn.SupportExternal)
                return;

            ConnectionTypeManager.RegisterAddOn(sessionAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, IVPNAddOn vpnAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(vpnAddOn, addOnFileName, AddOnType.VPN))
                return;

            VPNManager.RegisterAddOn(vpnAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, ISessionToolAddOn sessionToolAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(sessionToolAddOn, addOnFileName, AddOnType.SessionTool))
                return;

            SessionToolManager.RegisterAddOn(sessionToolAddOn);
        }

        public static void Register(string addOnFileName, IApplicationToolAddOn applicationToolAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(applicationToolAddOn, addOnFileName, AddOnType.ApplicationTool))
                return;

            ApplicationToolManager.RegisterAddOn(applicationToolAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, IDataEntryAddOn dataEntryAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(dataEntryAddOn, addOnFileName, AddOnType.DataEntry))
                return;

            DataEntryConnectionTypeManager.RegisterAddOn(dataEntryAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, ISessionImportAddOn sessionImportAddOn, bool isAddOn)
        {
            if (!AddAddOnDescriptor(sessionImportAddOn, addOnFileName, AddOnType.Import))
                return;

            ImportExportManager.RegisterAddOn(sessionImportAddOn, isAddOn);
        }

        /// <summary>
        /// Integrated add-ons come from the program itself, so they pass a null file name and
        /// isAddOn false.
        /// </summary>
        public static void RegisterIntegrated(ISessionImportAddOn importAddOn)
        {
            Register(null, importAddOn, false);
        }

        public static void RegisterIntegrated(IVPNAddOn2 vpnAddOn)
        {
            // The cast selects the IVPNAddOn overload of Register.
            Register(null, (IVPNAddOn)vpnAddOn, false);
        }

        public static void RegisterIntegrated(ISessionAddOn sessionAddOn)
        {
            Register(null, sessionAddOn, false);
        }

        public static void RegisterIntegrated(IDataEntryAddOn dataEntryAddOn)
        {
            Register(null, dataEntryAddOn, false);
        }

        /// <summary>
        /// Maps an add-on type to its localised label; types without a case here return an empty
        /// string.
        /// </summary>
        public static string ToString(AddOnType addOnType)
        {
            switch (addOnType)
            {
                case AddOnType.Session:
                    return BusinessResources.AddOnType_Session;

                case AddOnType.VPN:
                    return BusinessResources.AddOnType_VPN;

                case AddOnType.Import:
                    return BusinessResources.AddOnType_Import;

                case AddOnType.SessionTool:
                    return BusinessResources.AddOnType_SessionTool;

                case AddOnType.ApplicationTool:
                    return BusinessResources.AddOnType_ApplicationTool;

                case AddOnType.DataSource:
                    return BusinessResources.AddOnType_DataSource;

                case AddOnType.DataEntry:
                    return BusinessResources.AddOnType_DataEntry;

                default:
                    return string.Empty;
            }
        }

        public static void VerifyMissingAddons(IEnumerable<Connection> connectionList, bool forceShow = false)
        {
            if (!forceShow
                && OptionManager.Options.MissingAddOnDirective == MissingAddOnDirective.Ignore)
            {
                return;
            }

            if (connectionList == null)
                return;

            var allAddonIds = GetMissingAddOns(connectionList);

            if (allAddonIds.Length == 0 || PowerShellManager.IsPowerShell)
                return;
        }

        /// <summary>
        /// Deserialises the embedded "AddOns.AddOnInfo.xml" text as an AddOnInfo array and keeps
        /// only entries whose ApplicationTag fits this application. A null result becomes an empty
        /// array, so AddOnInfos is never null after loading.
        /// </summary>
        private static AddOnInfo[] GetAddOnsInfosFromAssembly()
        {
            Array array = (Array)SerializationManager.LoadObjectFromString(ManifestManager.GetText("AddOns.AddOnInfo.xml"), typeof(AddOnInfo[]), false, null);

            if (array == null)
                return new AddOnInfo[0];

            return array.OfType<AddOnInfo>().Where(f => IsSupportedApplication(f.ApplicationTag)).ToArray();
        }

        private static string AddOnIDKey
        {
            get { return "ADDON_ID_KEY_PLACEHOLDER"; }
        }

        /// <summary>
        /// Every accepted registration in registration order; AddOnGuidExits scans it to reject
        /// repeats.
        /// </summary>
        private static readonly List<AddOnDescriptor> _addOnDescriptors = new List<AddOnDescriptor>();

        /// <summary>
        /// Uniqueness is per ID and type together, so one GUID may be registered once as a session
        /// add-on and once as a VPN add-on.
        /// </summary>
        private static bool AddOnGuidExits(Guid addOnID, AddOnType addOnType)
        {
            return _addOnDescriptors.Any(f => (f.AddOnID == addOnID && f.AddOnType == addOnType));
        }

        /// <summary>
        /// Returns true only when a new descriptor was stored; each Register overload forwards the
        /// add-on to its manager only in that case. A null add-on or a repeated ID and type yields
        /// false, and a repeat also shows an error naming the add-on.
        /// </summary>
        private static bool AddAddOnDescriptor(IAddOn addOn, string fileName, AddOnType addOnType)
        {
            if (addOn == null)
                return false;

            if (AddOnGuidExits(addOn.AddOnID, addOnType))
            {
                bool result = UIService.ShowErrorMessage(string.Format(MsgResources.DuplicateAddOnID, addOn.Name, addOn.AddOnID), false);
                return false;
            }

            var image = addOn.SmallImage;

            // Add-ons without their own small image get the generic session add-on image, so Image
            // is never null in a stored descriptor.
            if (image is null)
            {
                image = ImageResources.SessionAddOnSmall;
            }

            _addOnDescriptors.Add(new AddOnDescriptor(fileName, addOn.Name, FileUtils.GetFileVersion(fileName), image, addOn.AddOnID, addOnType));
            return true;
        }
    }
}
